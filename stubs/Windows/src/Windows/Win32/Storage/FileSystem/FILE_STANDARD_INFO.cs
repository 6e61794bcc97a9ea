// Stand-in for the Windows interop that CsWin32 generates (FILE_STANDARD_INFO); linked as source.
namespace Windows.Win32.Storage.FileSystem
{
    internal struct FILE_STANDARD_INFO
    {
        internal long AllocationSize;
        internal long EndOfFile;
        internal uint NumberOfLinks;
        internal byte DeletePending;
        internal byte Directory;
    }
}
