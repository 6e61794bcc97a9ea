// Stand-in for the Windows interop that CsWin32 generates (RM_APP_STATUS); linked as source into the parts that lack it.
namespace Windows.Win32.System.RestartManager
{
    [global::System.Flags]
    internal enum RM_APP_STATUS
    {
        RmStatusUnknown = 0,
        RmStatusRunning = 1,
        RmStatusStopped = 2,
        RmStatusStoppedOther = 4,
        RmStatusRestarted = 8,
        RmStatusErrorOnStop = 16,
        RmStatusErrorOnRestart = 32,
        RmStatusShutdownMasked = 64,
        RmStatusRestartMasked = 128,
    }
}
