/*
 * Lookups in the S3 table with no fixed texts; callers pass English keys, which are returned
 * unchanged when no locale answers.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class S3Strings : Strings
    {
        new public static String Localize(String localize)
        {
            return locale?.localize(localize, "S3") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
