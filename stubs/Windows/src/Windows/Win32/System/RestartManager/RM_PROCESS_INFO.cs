// Stand-in for the Windows interop that CsWin32 generates (RM_PROCESS_INFO); linked as source into the parts that lack it.
namespace Windows.Win32.System.RestartManager
{
    internal struct RM_PROCESS_INFO
    {
        internal RM_UNIQUE_PROCESS Process;
        internal global::Windows.Win32.__char_256 strAppName;
        internal global::Windows.Win32.__char_64 strServiceShortName;
        internal int ApplicationType;
        internal uint AppStatus;
        internal uint TSSessionId;
        internal global::Windows.Win32.Foundation.BOOL bRestartable;
    }
}
