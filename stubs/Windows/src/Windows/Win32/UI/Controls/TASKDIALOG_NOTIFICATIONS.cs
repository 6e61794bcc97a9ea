// Stand-in for the Windows interop that CsWin32 generates (TASKDIALOG_NOTIFICATIONS); linked as source into the parts that lack it.
namespace Windows.Win32.UI.Controls
{
    internal enum TASKDIALOG_NOTIFICATIONS
    {
        TDN_CREATED = 0,
        TDN_BUTTON_CLICKED = 2,
        TDN_HYPERLINK_CLICKED = 3,
        TDN_TIMER = 4,
    }
}
