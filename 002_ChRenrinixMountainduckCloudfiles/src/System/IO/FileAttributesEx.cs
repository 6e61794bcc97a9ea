// Open flags for a handle (the Win32 FILE_FLAG_* family).
namespace System.IO
{
    [Flags]
    public enum FileAttributesEx : uint
    {
        None = 0,
        BackupSemantics = 0x02000000
    }
}
