// Stand-in for the Windows interop that CsWin32 generates (EXCEPTION_POINTERS); linked as source into the parts that lack it.
namespace Windows.Win32.System.Diagnostics.Debug
{
    internal unsafe struct EXCEPTION_POINTERS
    {
        internal void* ExceptionRecord;
        internal void* ContextRecord;
    }
}
