/*
 * Bookmark texts from the Bookmark table. Localize is redeclared with new, so these properties
 * bind to this table and not the base Localizable one, with the English key as fallback.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class BookmarkStrings : Strings
    {
        public static String Delete => Localize("Delete");

        public static String DoYouWantToDeleteTheSelectedBookmark => Localize("Do you want to delete the selected bookmark?");

        public static String OpenConnection => Localize("Open Connection…");

        new public static String Localize(String localize)
        {
            return locale?.localize(localize, "Bookmark") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
