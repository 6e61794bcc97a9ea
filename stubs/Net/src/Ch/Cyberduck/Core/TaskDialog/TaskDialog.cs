// Stand-in for the core library's task dialog (no UI here: Show writes the text to the error stream and answers as a dialog closed by the user).
using System;
using Windows.Win32.UI.WindowsAndMessaging;

namespace Ch.Cyberduck.Core.TaskDialog
{
    public class TaskDialog
    {
        public delegate bool TaskDialogHandler(object sender, EventArgs e);

        public static TaskDialogResult Show(string title, string mainInstruction, string content, bool verificationByDefault)
        {
            Console.Error.WriteLine($"{title}: {mainInstruction}{Environment.NewLine}{content}");
            return new TaskDialogResult(MESSAGEBOX_RESULT.IDCANCEL, verificationByDefault);
        }
    }
}
