// Stand-in for the core library's task dialog: a button of the open dialog was clicked.
using System;

namespace Ch.Cyberduck.Core.TaskDialog
{
    public class TaskDialogButtonClickedEventArgs : EventArgs
    {
        public TaskDialogButtonClickedEventArgs(int buttonId)
        {
            ButtonId = buttonId;
        }

        public int ButtonId { get; }
    }
}
