// Stand-in for the ch.cyberduck core library: holds the application's locale.
using ch.cyberduck.core.i18n;

namespace ch.cyberduck.core
{
    public static class LocaleFactory
    {
        private static Locale locale;

        public static Locale get()
        {
            return locale;
        }

        public static void set(Locale value)
        {
            locale = value;
        }
    }
}
