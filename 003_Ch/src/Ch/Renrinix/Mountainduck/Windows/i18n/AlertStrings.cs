/*
 * Alert texts looked up in the Alert table; when no locale is set or it answers null, the English
 * key comes back. The format overload translates before filling placeholders.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class AlertStrings : Strings
    {
        public static String NetworkDiagnostics => Localize("Network Diagnostics");

        public static String TryAgain => Localize("Try Again");

        new public static String Localize(String localize)
        {
            return locale?.localize(localize, "Alert") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
