/*
 * Localized texts for a services menu upload entry, resolved by English key in the "ServicesMenu"
 * table of the shared locale with the key as fallback.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class ServicesMenuStrings : Strings
    {
        public static String UploadFileWithCyberduck
        {
            get
            {
                return Localize("Upload file with Cyberduck");
            }
        }

        public static String CyberduckUpload
        {
            get
            {
                // The slash is part of the key and is returned unchanged when no translation
                // exists.
                return Localize("Cyberduck/Upload");
            }
        }

        new public static String Localize(String localize)
        {
            return locale?.localize(localize, "ServicesMenu") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
