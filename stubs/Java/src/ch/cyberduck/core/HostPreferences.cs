// Stand-in for the ch.cyberduck core library (HostPreferences: a bookmark's own properties over the application preferences).
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core
{
    public class HostPreferences : PreferencesReader
    {
        private readonly Host bookmark;
        private readonly Preferences preferences = PreferencesFactory.get();

        public HostPreferences(Host bookmark)
        {
            this.bookmark = bookmark;
        }

        public string getProperty(string property) => bookmark.getProperty(property) ?? preferences.getProperty(property);

        public bool getBoolean(string property) => bookmark.getProperty(property) is { } v ? v == "true" : preferences.getBoolean(property);

        public int getInteger(string property) => (int)getLong(property);

        public long getLong(string property) => long.TryParse(bookmark.getProperty(property), out var v) ? v : preferences.getLong(property);

        public java.util.List getList(string property) => bookmark.getProperty(property) is { } v ? PreferencesReader.toList(v) : preferences.getList(property);
    }
}
