/*
 * Main window and menu labels resolved in the Main table through the current locale on every read.
 * The English key is the fallback, and the preferences window takes its title from Preferences.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class MainStrings : Strings
    {
        public static String CopyURL => Localize("Copy URL");

        public static String Help => Localize("Help");

        public static String Hostname => Localize("Hostname");

        public static String Nickname => Localize("Nickname");

        public static String OpenInTerminal => Localize("Open in Terminal");

        /// <summary>
        /// The key includes the single ellipsis character, so a table entry must use that same
        /// character to match.
        /// </summary>
        public static String Preferences => Localize("Preferences…");

        public static String Protocol => Localize("Protocol");

        public static String RequestFiles => Localize("Request Files");

        public static String Share => Localize("Share");

        public static String SortBy => Localize("Sort By");

        new public static String Localize(String localize)
        {
            return locale?.localize(localize, "Main") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
