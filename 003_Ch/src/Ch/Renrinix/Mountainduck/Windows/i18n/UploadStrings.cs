/*
 * Upload-share texts resolved in the Upload table on every read, with the English key returned
 * when the locale is missing or answers null.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class UploadStrings : Strings
    {
        public static String CreateUploadShare => Localize("Create Upload Share");

        new public static String Localize(String localize)
        {
            return locale?.localize(localize, "Upload") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
