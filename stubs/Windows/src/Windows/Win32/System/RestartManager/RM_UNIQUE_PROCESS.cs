// Stand-in for the Windows interop that CsWin32 generates (RM_UNIQUE_PROCESS); linked as source into the parts that lack it.
namespace Windows.Win32.System.RestartManager
{
    internal struct RM_UNIQUE_PROCESS
    {
        internal uint dwProcessId;
        internal global::System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
    }
}
