// Stand-in for the ch.cyberduck core library (HostPreferencesFactory: a bookmark's own properties over the application preferences).
namespace ch.cyberduck.core.preferences
{
    public static class HostPreferencesFactory
    {
        public static PreferencesReader get(Host bookmark) => new HostPreferences(bookmark, PreferencesFactory.get());

        private sealed class HostPreferences : PreferencesReader
        {
            private readonly Host bookmark;
            private readonly Preferences preferences;

            public HostPreferences(Host bookmark, Preferences preferences)
            {
                this.bookmark = bookmark;
                this.preferences = preferences;
            }

            public string getProperty(string property) => bookmark.getProperty(property) ?? preferences.getProperty(property);

            public bool getBoolean(string property) => bookmark.getProperty(property) is { } v ? v == "true" : preferences.getBoolean(property);

            public int getInteger(string property) => (int)getLong(property);

            public long getLong(string property) => long.TryParse(bookmark.getProperty(property), out var v) ? v : preferences.getLong(property);

            public java.util.List getList(string property) => bookmark.getProperty(property) is { } v ? PreferencesReader.toList(v) : preferences.getList(property);
        }
    }
}
