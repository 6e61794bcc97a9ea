// Stand-in for the Windows interop that CsWin32 generates (TASKDIALOG_BUTTON); linked as source into the parts that lack it.
namespace Windows.Win32.UI.Controls
{
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    internal struct TASKDIALOG_BUTTON
    {
        internal int nButtonID;
        internal Foundation.PCWSTR pszButtonText;
    }
}
