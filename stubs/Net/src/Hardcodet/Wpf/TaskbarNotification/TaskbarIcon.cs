// Stand-in for Hardcodet.NotifyIcon.Wpf: the tray icon element (no shell notification area here; a balloon shows as its tooltip).
using System;
using System.Windows;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        public System.Drawing.Icon Icon { get; set; }

        public void ShowBalloonTip(string title, string message, BalloonIcon symbol)
        {
            ToolTip = $"{title}{Environment.NewLine}{message}";
        }

        public void Dispose()
        {
            Icon = null;
            ToolTip = null;
        }
    }
}
