// Stand-in for the core library's task dialog: the timer tick of the open dialog.
using System;

namespace Ch.Cyberduck.Core.TaskDialog
{
    public class TaskDialogTimerEventArgs : EventArgs
    {
        private readonly nint hwnd;

        public TaskDialogTimerEventArgs(nint hwnd)
        {
            this.hwnd = hwnd;
        }

        public void ClickButton(int buttonId) =>
            TaskDialogMessages.SendMessage(hwnd, TaskDialogMessages.TDM_CLICK_BUTTON, (nuint)buttonId, 0);

        public void SetProgressBarPosition(uint position) =>
            TaskDialogMessages.SendMessage(hwnd, TaskDialogMessages.TDM_SET_PROGRESS_BAR_POS, position, 0);
    }
}
