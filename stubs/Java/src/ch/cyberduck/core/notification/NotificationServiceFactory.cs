// Stand-in for the ch.cyberduck core library (the notification class is named by a preference; else notifications go to the log).
using System;
using System.Collections.Generic;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core.notification
{
    public static class NotificationServiceFactory
    {
        private static NotificationService instance;

        public static NotificationService get() => instance ??= create();

        private static NotificationService create()
        {
            var name = PreferencesFactory.get().getProperty("factory.notification.class");
            var type = name == null ? null : Type.GetType(name);
            return (type == null ? new LogNotificationService() : (NotificationService)Activator.CreateInstance(type)).setup();
        }

        private sealed class LogNotificationService : NotificationService
        {
            private static readonly org.apache.logging.log4j.Logger Log = org.apache.logging.log4j.LogManager.getLogger("NotificationService");
            private readonly List<NotificationService.Listener> listeners = new List<NotificationService.Listener>();

            public NotificationService setup() => this;

            public void unregister() => listeners.Clear();

            public void addListener(NotificationService.Listener listener) => listeners.Add(listener);

            public void notify(string group, string identifier, string title, string description) =>
                Log.info($"{title}: {description}");

            /// <summary>
            /// The action is dropped and added listeners are never called back, unlike the
            /// library's desktop notifications, which report clicks to them; notices only go to the
            /// log.
            /// </summary>
            public void notify(string group, string identifier, string title, string description, string action) =>
                notify(group, identifier, title, description);
        }
    }
}
