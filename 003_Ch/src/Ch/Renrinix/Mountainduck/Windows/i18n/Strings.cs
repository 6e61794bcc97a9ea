/*
 * Base of the table-specific string classes: asks LocaleFactory for the current locale on each
 * lookup, translates in the Localizable table and falls back to the key.
 */
using System;
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class Strings
    {
        protected static ch.cyberduck.core.i18n.Locale locale => LocaleFactory.get();

        public static String Localize(String localize)
        {
            return locale?.localize(localize, "Localizable") ?? localize;
        }

        public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
