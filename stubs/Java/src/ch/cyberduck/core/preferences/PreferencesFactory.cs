// Stand-in for the ch.cyberduck core library (PreferencesFactory: the application-wide preferences).
namespace ch.cyberduck.core.preferences
{
    public static class PreferencesFactory
    {
        private static Preferences preferences;

        public static Preferences get()
        {
            if (preferences == null)
            {
                set(new Preferences());
            }
            return preferences;
        }

        public static void set(Preferences p)
        {
            p.load();
            preferences = p;
        }
    }
}
