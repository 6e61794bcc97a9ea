// Stand-in for the Windows interop that CsWin32 generates (FILE_BASIC_INFO); linked as source.
namespace Windows.Win32.Storage.FileSystem
{
    internal struct FILE_BASIC_INFO
    {
        internal long CreationTime;
        internal long LastAccessTime;
        internal long LastWriteTime;
        internal long ChangeTime;
        internal uint FileAttributes;
    }
}
