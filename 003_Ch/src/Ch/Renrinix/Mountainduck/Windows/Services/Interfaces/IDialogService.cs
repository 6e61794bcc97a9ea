/*
 * Abstraction over showing a task dialog through a single call whose parameters cover the dialog's
 * options, returning a TaskDialogResult.
 */
using Windows.Win32.UI.Controls;
using Ch.Cyberduck.Core.TaskDialog;
using TaskDialog = Ch.Cyberduck.Core.TaskDialog.TaskDialog;

namespace ch.renrinix.mountainduck.windows.Services.Interfaces
{
    public interface IDialogService
    {
        /// <summary>
        /// Every parameter is optional, so callers name only what they need; left at defaults, the
        /// dialog has no icons, no title or texts, no custom, radio or command-link buttons, and no
        /// progress bar.
        /// </summary>
        TaskDialogResult Show(
            nint owner = default,
            bool allowDialogCancellation = false,
            string? title = null,
            TaskDialogIcon mainIcon = TaskDialogIcon.None,
            string? mainInstruction = null,
            string? content = null,
            string? expandedInfo = null,
            bool expandedByDefault = false,
            TASKDIALOG_COMMON_BUTTON_FLAGS commonButtons = default,
            string[]? customButtons = null,
            string[]? radioButtons = null,
            string[]? commandLinks = null,
            bool showProgressBar = false,
            bool showMarqueeProgressBar = false,
            TaskDialogIcon footerIcon = TaskDialogIcon.None,
            string? footerText = null,
            bool expandToFooter = false,
            string? verificationText = null,
            bool verificationByDefault = false,
            TaskDialog.TaskDialogHandler? callback = null,
            bool enableCallbackTimer = false);
    }
}
