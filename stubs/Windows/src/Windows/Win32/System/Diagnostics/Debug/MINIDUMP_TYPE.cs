// Stand-in for the Windows interop that CsWin32 generates (MINIDUMP_TYPE); linked as source into the parts that lack it.
namespace Windows.Win32.System.Diagnostics.Debug
{
    [global::System.Flags]
    internal enum MINIDUMP_TYPE
    {
        MiniDumpNormal = 0,
    }
}
