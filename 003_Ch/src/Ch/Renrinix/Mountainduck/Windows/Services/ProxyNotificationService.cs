// The notification service the preferences name: hands every notification on to the program's desktop notifications, or to the tray balloon tips where those cannot be set up.
using ch.cyberduck.core.notification;
using org.apache.logging.log4j;
using Splat;

namespace ch.renrinix.mountainduck.windows.Services
{
    /// <summary>
    /// Every method except setup forwards to proxy, so setup must run first; until then proxy is
    /// null and each call throws NullReferenceException.
    /// </summary>
    public class ProxyNotificationService : NotificationService
    {
        private static readonly Logger Log = LogManager.getLogger(typeof(ProxyNotificationService).FullName);

        private NotificationService proxy;

        public NotificationService setup()
        {
            try
            {
                // If the desktop service is not registered, GetService returns null and calling
                // setup on it throws, which the catch below also handles.
                proxy = Locator.Current.GetService<DesktopNotificationService>().setup();
            }
            catch (System.Exception e)
            {
                Log.warn("Desktop notifications unavailable, using the tray", e);
                // This fallback is not guarded, so a failure here propagates out of setup.
                proxy = ((NotificationService)Locator.Current.GetService<TrayNotificationService>()).setup();
            }
            // Returns the wrapper, not proxy, so callers keep going through whichever service was
            // picked.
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
