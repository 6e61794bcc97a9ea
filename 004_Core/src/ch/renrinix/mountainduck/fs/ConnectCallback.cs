// Connects and disconnects bookmarks for the filesystems that serve them.
using ch.cyberduck.core;
using ch.cyberduck.core.local;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// Implementers provide all four overloads; the two shorter ones can forward through
    /// __DefaultMethods.
    /// </summary>
    public interface ConnectCallback
    {
        void connect(Host bookmark);

        void connect(Host bookmark, RevealService reveal);

        void disconnect(Host bookmark);

        void disconnect(Host bookmark, bool delete);

        /// <summary>
        /// Default bodies for the short overloads: connect uses the factory's reveal service, and
        /// disconnect passes delete as false.
        /// </summary>
        public static class __DefaultMethods
        {
            public static void connect(ConnectCallback self, Host bookmark) => self.connect(bookmark, RevealServiceFactory.get());

            public static void disconnect(ConnectCallback self, Host bookmark) => self.disconnect(bookmark, false);
        }
    }
}
