/*
 * General texts in the Localizable table, the same table the base Strings uses, so these
 * redeclared lookups behave like the inherited ones. A missing locale or null answer returns the
 * English key.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class LocalizableStrings : Strings
    {
        public static String ClearMenu => Localize("Clear Menu");

        public static String Default => Localize("Default");

        public static String DeleteBookmark => Localize("Delete Bookmark");

        public static String Disconnect => Localize("Disconnect");

        /// <summary>
        /// Returns the translated pattern with {0} still in it; untranslated,
        /// string.Format(DisconnectFromP1, "Server") gives "Disconnect from Server".
        /// </summary>
        public static String DisconnectFromP1 => Localize("Disconnect from {0}");

        public static String Exit => Localize("Exit");

        public static String None => Localize("None");

        public static String OpenInWebBrowser => Localize("Open in Web Browser");

        public static String P1Items => Localize("{0} Items");

        public static String TheConnectionWillBeClosed => Localize("The connection will be closed.");

        public static String Unknown => Localize("Unknown");

        new public static String Localize(String localize)
        {
            return locale?.localize(localize, "Localizable") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
