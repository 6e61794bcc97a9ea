/*
 * WPF application living in the notification area: it keeps running until shut down explicitly,
 * and at startup it creates its tray icon with the TrayContextMenu resource.
 */
using System.Windows;
using System.Windows.Controls;
using Hardcodet.Wpf.TaskbarNotification;

namespace ch.renrinix.mountainduck.windows
{
    public class TrayApplication : Application
    {
        public TaskbarIcon TaskbarIcon { get; private set; }

        public TrayApplication()
        {
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            TaskbarIcon = new TaskbarIcon { ContextMenu = (ContextMenu)FindResource("TrayContextMenu") };
            base.OnStartup(e);
        }
    }
}
