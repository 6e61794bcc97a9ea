/*
 * Status texts from the Status table; EnableP1Distribution keeps a {0} for the caller to fill
 * after translation. A missing locale or null answer leaves the English key.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class StatusStrings : Strings
    {
        public static String EnableP1Distribution => Localize("Enable {0} Distribution");

        public static String Idle => Localize("Idle");

        new public static String Localize(String localize)
        {
            return locale?.localize(localize, "Status") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
