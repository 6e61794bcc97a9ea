// Stand-in for the core library's task dialog: the icons a dialog can show.
namespace Ch.Cyberduck.Core.TaskDialog
{
    public enum TaskDialogIcon
    {
        None = 0,
        Blank = 1,
        Warning = 0xFFFF,
        Error = 0xFFFE,
        Information = 0xFFFD,
        Question = 0x7F02,
        TD_INFORMATION_ICON = 0xFFFD,
        TD_SHIELD_SUCCESS_ICON = 0xFFF8,
    }
}
