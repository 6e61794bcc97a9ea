// Stand-in for the core library's task dialog: the messages its notification arguments send to the open dialog window.
using System.Runtime.InteropServices;

namespace Ch.Cyberduck.Core.TaskDialog
{
    internal static class TaskDialogMessages
    {
        internal const uint TDM_CLICK_BUTTON = 0x0466;
        internal const uint TDM_SET_PROGRESS_BAR_RANGE = 0x0469;
        internal const uint TDM_SET_PROGRESS_BAR_POS = 0x046A;
        internal const uint TDM_SET_PROGRESS_BAR_MARQUEE = 0x046B;

        [DllImport("USER32.dll", ExactSpelling = true, EntryPoint = "SendMessageW")]
        internal static extern nint SendMessage(nint hWnd, uint Msg, nuint wParam, nint lParam);
    }
}
