/*
 * Routes core notifications to balloon tips on the tray icon. Only the title (localized) and the
 * description are shown; group, identifier and action are ignored. Listener registration and
 * unregistration do nothing, and setup returns this same instance.
 */
using ch.cyberduck.core.notification;
using Hardcodet.Wpf.TaskbarNotification;
using static ch.renrinix.mountainduck.windows.i18n.StatusStrings;

namespace ch.renrinix.mountainduck.windows.Services
{
    public class TrayNotificationService : NotificationService
    {
        private readonly Controller.TrayController trayController;

        public TrayNotificationService(Controller.TrayController trayController)
        {
            this.trayController = trayController;
        }

        public void addListener(NotificationService.Listener nsl)
        {
        }

        public void notify(string group, string identifier, string title, string description)
        {
            // The title goes through Localize, while the description is shown unchanged.
            trayController.TaskbarIcon.ShowBalloonTip(Localize(title), description, BalloonIcon.Info);
        }

        public void notify(string group, string identifier, string title, string description, string action)
        {
            notify(group, identifier, title, description);
        }

        NotificationService NotificationService.setup()
        {
            return this;
        }

        void NotificationService.unregister()
        {
        }
    }
}
