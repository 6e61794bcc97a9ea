/*
 * Localized texts for the prompt that offers to send a crash log, resolved through the "Crash"
 * table of the shared locale and falling back to the English key.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class CrashStrings : Strings
    {
        /// <summary>
        /// Generic Send button title
        /// </summary>
        public static String Send
        {
            get
            {
                return Localize("Send");
            }
        }

        public static String TheApplicationHasRecentlyCrashedToHelpImproveItYouCanSendTheCrashLogToTheAuthor
        {
            get
            {
                // Only brace items such as {0} are substituted by string.Format, so the %@ in this
                // key is matched literally during lookup and passes through formatting unchanged.
                return Localize("The application %@ has recently crashed. To help improve it, you can send the crash log to the author.");
            }
        }

        public static String DontSend
        {
            get
            {
                return Localize("Don't Send");
            }
        }

        /// <summary>
        /// Crash Reporter title prompt
        /// </summary>
        public static String DoYouWantToReportTheLastCrash
        {
            get
            {
                return Localize("Do you want to report the last crash?");
            }
        }

        new public static String Localize(String localize)
        {
            // "Send" is also a key in the "Command" table, but lookups here use only the "Crash"
            // table.
            return locale?.localize(localize, "Crash") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
