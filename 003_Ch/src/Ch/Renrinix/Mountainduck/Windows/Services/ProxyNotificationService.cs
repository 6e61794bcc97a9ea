// The notification service the preferences name: hands every notification on to the desktop notifications.
using ch.cyberduck.core.notification;

namespace ch.renrinix.mountainduck.windows.Services
{
    public class ProxyNotificationService : NotificationService
    {
        private readonly NotificationService proxy = new DesktopNotificationService();

        public NotificationService setup()
        {
            proxy.setup();
            return this;
        }

        public void unregister() => proxy.unregister();

        public void addListener(NotificationService.Listener listener) => proxy.addListener(listener);

        public void notify(string group, string identifier, string title, string description) =>
            proxy.notify(group, identifier, title, description);

        public void notify(string group, string identifier, string title, string description, string action) =>
            proxy.notify(group, identifier, title, description, action);
    }
}
