/*
 * Localized texts for the panel that sends a command to the server, each resolved by its English
 * wording in the "Command" table of the shared locale, with the wording itself as fallback.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class CommandStrings : Strings
    {
        /// <summary>
        /// Title in Commands panel
        /// </summary>
        public static String SendCommand
        {
            get
            {
                return Localize("Send Command");
            }
        }

        /// <summary>
        /// Label in Commands panel
        /// </summary>
        public static String EnterTheCommandToSendToTheServer
        {
            get
            {
                return Localize("Enter the command to send to the server:");
            }
        }

        /// <summary>
        /// Button in Commands panel
        /// </summary>
        public static String Close
        {
            get
            {
                // "Close" is looked up only in the "Command" table, so its translation is
                // independent of the same word used as a key in other tables.
                return Localize("Close");
            }
        }

        /// <summary>
        /// Button in Commands panel
        /// </summary>
        public static String Send
        {
            get
            {
                return Localize("Send");
            }
        }

        new public static String Localize(String localize)
        {
            return locale?.localize(localize, "Command") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            // Format items in the translated text are filled from args in order; a translation
            // that refers to more items than are passed makes string.Format throw FormatException.
            return string.Format(Localize(format), args);
        }
    }
}
