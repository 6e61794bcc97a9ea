/*
 * Localized texts for the new-folder prompt, including its region chooser, resolved by English key
 * in the "Folder" table of the shared locale with the key as fallback.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class FolderStrings : Strings
    {
        public static String NewFolder
        {
            get
            {
                return Localize("New Folder");
            }
        }

        public static String EnterTheNameForTheNewFolder
        {
            get
            {
                return Localize("Enter the name for the new folder");
            }
        }

        public static String SelectTheRegionForTheNewFolder
        {
            get
            {
                return Localize("Select the region for the new folder");
            }
        }

        /// <summary>
        /// Button in New Folder prompt
        /// </summary>
        public static String CreateNewFolder
        {
            get
            {
                return Localize("Create new folder");
            }
        }

        public static String ChooseRegion
        {
            get
            {
                return Localize("Choose Region");
            }
        }

        /// <summary>
        /// A cancel button to close dialog and do no change.
        /// </summary>
        public static String Cancel
        {
            get
            {
                // "Cancel" is also a key in other tables, but this lookup goes only to the
                // "Folder" table, so the same English word can be translated differently per
                // dialog.
                return Localize("Cancel");
            }
        }

        /// <summary>
        /// A create button to create a file / folder
        /// </summary>
        public static String Create
        {
            get
            {
                return Localize("Create");
            }
        }

        new public static String Localize(String localize)
        {
            // When locale is unset, every property in this class returns its English key; for
            // example, NewFolder returns "New Folder".
            return locale?.localize(localize, "Folder") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            // No key in this class contains braces, so calling this with empty args returns the
            // same text as Localize(format).
            return string.Format(Localize(format), args);
        }
    }
}
