/*
 * Updater prompt texts from the Updater table; VersionP1IsNowAvailable returns a pattern whose {0}
 * the caller fills with the version. Untranslated lookups give the English key.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class UpdaterStrings : Strings
    {
        public static String InstallAndRelaunch => Localize("Install and Relaunch");

        public static String VersionP1IsNowAvailable => Localize("Version {0} is now available");

        new public static String Localize(String localize)
        {
            return locale?.localize(localize, "Updater") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
