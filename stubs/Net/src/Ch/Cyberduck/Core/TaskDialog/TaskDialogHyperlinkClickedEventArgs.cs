// Stand-in for the core library's task dialog: a link in the open dialog was clicked.
using System;
using System.Diagnostics;

namespace Ch.Cyberduck.Core.TaskDialog
{
    public class TaskDialogHyperlinkClickedEventArgs : EventArgs
    {
        public TaskDialogHyperlinkClickedEventArgs(string url)
        {
            Url = url;
        }

        public string Url { get; }

        public void Open() => Process.Start(new ProcessStartInfo(Url) { UseShellExecute = true });
    }
}
