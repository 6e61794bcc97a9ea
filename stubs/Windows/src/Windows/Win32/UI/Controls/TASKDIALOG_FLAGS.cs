// Stand-in for the Windows interop that CsWin32 generates (TASKDIALOG_FLAGS); linked as source into the parts that lack it.
namespace Windows.Win32.UI.Controls
{
    [global::System.Flags]
    internal enum TASKDIALOG_FLAGS
    {
        TDF_ENABLE_HYPERLINKS = 0x00000001,
        TDF_ALLOW_DIALOG_CANCELLATION = 0x00000008,
        TDF_USE_COMMAND_LINKS = 0x00000010,
        TDF_EXPAND_FOOTER_AREA = 0x00000040,
        TDF_EXPANDED_BY_DEFAULT = 0x00000080,
        TDF_VERIFICATION_FLAG_CHECKED = 0x00000100,
        TDF_SHOW_PROGRESS_BAR = 0x00000200,
        TDF_SHOW_MARQUEE_PROGRESS_BAR = 0x00000400,
        TDF_CALLBACK_TIMER = 0x00000800,
    }
}
