// Access rights for opening a handle (the Win32 FILE_READ_ATTRIBUTES family).
namespace System.IO
{
    [Flags]
    public enum FileAccessEx : uint
    {
        ReadExtendedAttributes = 0x8,
        ReadAttributes = 0x80
    }
}
