// Stand-in for the Windows interop that CsWin32 generates (FILE_INFO_BY_HANDLE_CLASS); linked as source.
namespace Windows.Win32.Storage.FileSystem
{
    internal enum FILE_INFO_BY_HANDLE_CLASS
    {
        FileBasicInfo = 0,
        FileStandardInfo = 1
    }
}
