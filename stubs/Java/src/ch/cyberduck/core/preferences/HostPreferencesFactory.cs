// Stand-in for the ch.cyberduck core library (HostPreferencesFactory: a bookmark's own properties over the application preferences).
namespace ch.cyberduck.core.preferences
{
    public static class HostPreferencesFactory
    {
        public static PreferencesReader get(Host bookmark) => new HostPreferences(bookmark);
    }
}
