/*
 * Resolves the single key NSHumanReadableCopyright in the "InfoPlist" table of the shared locale;
 * without a translation, the identifier itself is returned rather than readable text.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class InfoPlistStrings : Strings
    {
        public static String Nshumanreadablecopyright
        {
            get
            {
                return Localize("NSHumanReadableCopyright");
            }
        }

        new public static String Localize(String localize)
        {
            return locale?.localize(localize, "InfoPlist") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
