// How a bookmark is connected: as an online drive, or synced into a folder in full or in part.
namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// Enum-style class with three fixed instances whose ordinals 0 to 2 follow the order in
    /// __Enum.
    /// </summary>
    public sealed class ConnectMode : java.lang.Enum
    {
        public enum __Enum
        {
            online,
            integrated,
            selective
        }

        public static readonly ConnectMode online = new ConnectMode("online", 0);
        public static readonly ConnectMode integrated = new ConnectMode("integrated", 1);
        public static readonly ConnectMode selective = new ConnectMode("selective", 2);

        private ConnectMode(string name, int ordinal) : base(name, ordinal)
        {
        }

        public static bool isConfigured(ch.cyberduck.core.Host bookmark) => bookmark.getProperty("fs.connect.mode") != null;

        /// <summary>
        /// The bookmark's own setting wins, then the global preference. Any other name, including
        /// null, yields online. For example, no bookmark value and a global "selective" gives
        /// selective, while a bookmark "integrated" overrides it.
        /// </summary>
        public static ConnectMode get(ch.cyberduck.core.Host bookmark)
        {
            var name = bookmark.getProperty("fs.connect.mode")
                       ?? ch.cyberduck.core.preferences.PreferencesFactory.get().getProperty("fs.connect.mode");
            return name == integrated.name() ? integrated : name == selective.name() ? selective : online;
        }

        /// <summary>
        /// Stores the mode's name, the form that get compares against.
        /// </summary>
        public static void set(ch.cyberduck.core.Host bookmark, ConnectMode mode) => bookmark.setProperty("fs.connect.mode", mode?.name());
    }
}
