// Stand-in for the core library's public Windows interop (as CsWin32 generates it): the common buttons of a task dialog.
namespace Windows.Win32.UI.Controls
{
    [global::System.Flags]
    public enum TASKDIALOG_COMMON_BUTTON_FLAGS
    {
        TDCBF_OK_BUTTON = 0x1,
        TDCBF_CANCEL_BUTTON = 0x8,
        TDCBF_CLOSE_BUTTON = 0x20,
    }
}
