// Stand-in for the core library's task dialog: which button closed it and the state of its check box.
using Windows.Win32.UI.WindowsAndMessaging;

namespace Ch.Cyberduck.Core.TaskDialog
{
    public class TaskDialogResult
    {
        public TaskDialogResult(MESSAGEBOX_RESULT button, bool? verificationChecked)
        {
            Button = button;
            VerificationChecked = verificationChecked;
        }

        public MESSAGEBOX_RESULT Button { get; }

        public bool? VerificationChecked { get; }
    }
}
