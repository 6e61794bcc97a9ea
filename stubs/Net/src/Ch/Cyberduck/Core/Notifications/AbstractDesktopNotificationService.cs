// Stand-in for the core library's Windows notifications: toast notifications under the subclass's application id, clicks reported to the listeners.
using System.Collections.Generic;
using ch.cyberduck.core.notification;
using Windows.UI.Notifications;

namespace Ch.Cyberduck.Core.Notifications
{
    public abstract class AbstractDesktopNotificationService : NotificationService
    {
        private readonly List<NotificationService.Listener> listeners = new List<NotificationService.Listener>();
        private ToastNotifier notifier;

        protected abstract string AumID { get; }

        public NotificationService setup()
        {
            notifier = ToastNotificationManager.CreateToastNotifier(AumID);
            return this;
        }

        public void unregister()
        {
            listeners.Clear();
            notifier = null;
        }

        public void addListener(NotificationService.Listener listener) => listeners.Add(listener);

        public void notify(string group, string identifier, string title, string description)
        {
            var xml = ToastNotificationManager.GetTemplateContent(ToastTemplateType.ToastText02);
            var texts = xml.GetElementsByTagName("text");
            texts[0].AppendChild(xml.CreateTextNode(title));
            texts[1].AppendChild(xml.CreateTextNode(description ?? string.Empty));
            var toast = new ToastNotification(xml) { Group = group ?? string.Empty };
            toast.Activated += (sender, args) => listeners.ForEach(l => l.callback(identifier));
            (notifier ?? ToastNotificationManager.CreateToastNotifier(AumID)).Show(toast);
        }

        public void notify(string group, string identifier, string title, string description, string action) =>
            notify(group, identifier, title, description);
    }
}
