/*
 * Passes every argument unchanged and in the same order to TaskDialog.Show and returns its result,
 * so callers can reach task dialogs through the dialog service interface.
 */
using Ch.Cyberduck.Core.TaskDialog;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using Windows.Win32.UI.Controls;

namespace ch.renrinix.mountainduck.windows.Services
{
    /// <summary>
    /// Shows the program's dialogs as task dialogs.
    /// </summary>
    public class TaskDialogService : IDialogService
    {
        /// <summary>
        /// The defaults give an unowned dialog with no icons, custom buttons, progress bar or
        /// callback. The callback sees hyperlink and button events, and returning true for a button
        /// click keeps the dialog open.
        /// </summary>
        public TaskDialogResult Show(nint owner = default, bool allowDialogCancellation = false, string? title = null,
            TaskDialogIcon mainIcon = TaskDialogIcon.None, string? mainInstruction = null, string? content = null,
            string? expandedInfo = null, bool expandedByDefault = false, TASKDIALOG_COMMON_BUTTON_FLAGS commonButtons = default,
            string[]? customButtons = null, string[]? radioButtons = null, string[]? commandLinks = null,
            bool showProgressBar = false, bool showMarqueeProgressBar = false, TaskDialogIcon footerIcon = TaskDialogIcon.None,
            string? footerText = null, bool expandToFooter = false, string? verificationText = null,
            bool verificationByDefault = false, TaskDialog.TaskDialogHandler? callback = null, bool enableCallbackTimer = false)
        {
            return TaskDialog.Show(owner, allowDialogCancellation, title, mainIcon, mainInstruction, content, expandedInfo, expandedByDefault,
                commonButtons, customButtons, radioButtons, commandLinks, showProgressBar, showMarqueeProgressBar, footerIcon, footerText,
                expandToFooter, verificationText, verificationByDefault, callback, enableCallbackTimer);
        }
    }
}
