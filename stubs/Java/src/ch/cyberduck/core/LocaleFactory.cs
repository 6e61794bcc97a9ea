// Stand-in for the ch.cyberduck core library: holds the application's locale.
using System;
using ch.cyberduck.core.i18n;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core
{
    public static class LocaleFactory
    {
        private static Locale locale;

        public static Locale get()
        {
            if (locale == null)
            {
                var type = Type.GetType(PreferencesFactory.get().getProperty("factory.locale.class") ?? string.Empty);
                if (type != null)
                {
                    locale = (Locale)Activator.CreateInstance(type);
                }
            }
            return locale;
        }

        public static void set(Locale value)
        {
            locale = value;
        }
    }
}
