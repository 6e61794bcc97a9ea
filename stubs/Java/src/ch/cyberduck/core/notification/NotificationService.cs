// Stand-in for the ch.cyberduck core library (NotificationService: shows desktop notifications and reports clicks on them).
namespace ch.cyberduck.core.notification
{
    public interface NotificationService
    {
        NotificationService setup();

        void unregister();

        void addListener(Listener listener);

        void notify(string group, string identifier, string title, string description);

        void notify(string group, string identifier, string title, string description, string action);

        public interface Listener
        {
            void callback(string identifier);
        }
    }
}
