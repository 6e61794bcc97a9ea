using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    /// <summary>
    /// Text group for the "Goto" table, used by the change-directory prompt.
    /// </summary>
    public class GotoStrings : Strings
    {
        public static String ChangeDirectory
        {
            get
            {
                return Localize("Change directory");
            }
        }

        public static String GoToFolder
        {
            get
            {
                return Localize("Go to folder");
            }
        }

        /// <summary>
        /// Confirmation button to begin changing the working directory
        /// </summary>
        public static String Go
        {
            get
            {
                return Localize("Go");
            }
        }

        /// <summary>
        /// A cancel button to close dialog and do no change.
        /// </summary>
        public static String Cancel
        {
            get
            {
                return Localize("Cancel");
            }
        }

        /// <summary>
        /// The chdir/cd/pwd input prompt box
        /// </summary>
        public static String EnterThePathnameToList
        {
            get
            {
                // The trailing colon is part of the key.
                return Localize("Enter the pathname to list:");
            }
        }
        
        /// <summary>
        /// Looks up the key in the "Goto" table and falls back to the untranslated key when no
        /// locale or entry exists.
        /// </summary>
        new public static String Localize(String localize)
        {
        	return locale?.localize(localize, "Goto") ?? localize;
        }

        /// <summary>
        /// Translates and then formats. string.Format throws if a translation needs more args than
        /// are given.
        /// </summary>
        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
