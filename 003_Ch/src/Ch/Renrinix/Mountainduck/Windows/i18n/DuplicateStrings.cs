using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    /// <summary>
    /// Text group for the "Duplicate" table. Its "Cancel" key is separate from the identical keys
    /// in other groups, so each group can translate it differently.
    /// </summary>
    public class DuplicateStrings : Strings
    {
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
        /// Title of the File Rename prompt
        /// </summary>
        public static String DuplicateFile
        {
            get
            {
                // The key is "Duplicate File", even though the existing summary calls this the
                // rename prompt title.
                return Localize("Duplicate File");
            }
        }

        /// <summary>
        /// Prompt in Duplicate Alert
        /// </summary>
        public static String EnterTheNameForTheNewFile
        {
            get
            {
                return Localize("Enter the name for the new file");
            }
        }

        /// <summary>
        /// Warning shown in the file renamed dialog
        /// </summary>
        public static String AFileWithTheSameNameAlreadyExistsDoYouWantToReplaceTheExistingFile
        {
            get
            {
                return Localize("A file with the same name already exists. Do you want to replace the existing file?");
            }
        }

        /// <summary>
        /// Button in Duplicate Alert
        /// </summary>
        public static String Duplicate
        {
            get
            {
                return Localize("Duplicate");
            }
        }

        /// <summary>
        /// Message in Move Duplicate Alert
        /// </summary>
        public static String DoYouWantToMoveTheSelectedFiles
        {
            get
            {
                return Localize("Do you want to move the selected files?");
            }
        }

        public static String Edit
        {
            get
            {
                return Localize("Edit");
            }
        }

        /// <summary>
        /// Looks up the key in the "Duplicate" table and falls back to the key itself when there is
        /// no locale or no match.
        /// </summary>
        new public static String Localize(String localize)
        {
            return locale?.localize(localize, "Duplicate") ?? localize;
        }

        /// <summary>
        /// The text is translated first and then formatted. Placeholders beyond args.Length throw a
        /// FormatException.
        /// </summary>
        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
