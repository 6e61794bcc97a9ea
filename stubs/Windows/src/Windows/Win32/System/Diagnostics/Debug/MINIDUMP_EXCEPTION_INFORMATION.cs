// Stand-in for the Windows interop that CsWin32 generates (MINIDUMP_EXCEPTION_INFORMATION); linked as source into the parts that lack it.
namespace Windows.Win32.System.Diagnostics.Debug
{
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    internal unsafe struct MINIDUMP_EXCEPTION_INFORMATION
    {
        internal uint ThreadId;
        internal EXCEPTION_POINTERS* ExceptionPointers;
        internal global::Windows.Win32.Foundation.BOOL ClientPointers;
    }
}
