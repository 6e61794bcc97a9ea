// Stand-in for the core library's task dialog: the dialog window was created.
using System;

namespace Ch.Cyberduck.Core.TaskDialog
{
    public class TaskDialogCreatedEventArgs : EventArgs
    {
        private readonly nint hwnd;

        public TaskDialogCreatedEventArgs(nint hwnd)
        {
            this.hwnd = hwnd;
        }

        public void SetProgressBarRange(int minRange, int maxRange) =>
            TaskDialogMessages.SendMessage(hwnd, TaskDialogMessages.TDM_SET_PROGRESS_BAR_RANGE, 0, (maxRange << 16) | (minRange & 0xFFFF));
    }
}
