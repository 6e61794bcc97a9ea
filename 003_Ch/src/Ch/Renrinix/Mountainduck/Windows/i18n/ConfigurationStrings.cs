using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    /// <summary>
    /// Text group for the "Configuration" table. The literals double as lookup keys, so any edit to
    /// a literal requires matching translation entries.
    /// </summary>
    public class ConfigurationStrings : Strings
    {
        public static String AsTheDefaultApplicationCyberduckWillOpenWhenYouClickOnFTPOrSFTPLinksInOtherApplicationsSuchAsYourWebBrowserYouCanChangeThisSettingInThePreferencesLater
        {
            get
            {
                return Localize("As the default application, Cyberduck will open when you click on FTP or SFTP links in other applications, such as your web browser. You can change this setting in the Preferences later.");
            }
        }

        /// <summary>
        /// The button text to disable an alert from being displayed again
        /// </summary>
        public static String DontAskAgain
        {
            get
            {
                return Localize("Don't ask again");
            }
        }

        public static String SetCyberduckAsDefaultApplicationForFTPAndSFTPLocations
        {
            get
            {
                return Localize("Set Cyberduck as default application for FTP and SFTP locations?");
            }
        }

        /// <summary>
        /// Shown in the bookmark import dialog
        /// </summary>
        public static String P1BookmarksFoundDoYouWantToAddTheseToYourBookmarks
        {
            get
            {
                // {0} is the number of bookmarks found. Pass it as a string through the params
                // overload, for example Localize(text, "12") gives "12 bookmarks found...".
                return Localize("{0} bookmarks found. Do you want to add these to your bookmarks?");
            }
        }

        /// <summary>
        /// Confirmation button for bookmark import
        /// </summary>
        public static String Import
        {
            get
            {
                return Localize("Import");
            }
        }

        /// <summary>
        /// The 'Change' button to set Cyberduck as default application for FTP and SFTP locations
        /// </summary>
        public static String Change
        {
            get
            {
                return Localize("Change");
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

        public static String ImportedFromP1
        {
            get
            {
                // {0} takes the name to insert. The literal must keep the same spelling and
                // spacing to keep matching its translation.
                return Localize("Imported from {0}");
            }
        }

        /// <summary>
        /// Title bookmark import dialog
        /// </summary>
        public static String ImportP1Bookmarks
        {
            get
            {
                // Shares the {0} argument style with ImportedFromP1. Without formatting, the
                // braces stay visible in the title.
                return Localize("Import {0} Bookmarks");
            }
        }
        /// <summary>
        /// Falls back to the untranslated key when locale is null or has no entry in
        /// "Configuration".
        /// </summary>
        new public static String Localize(String localize)
        {
            return locale?.localize(localize, "Configuration") ?? localize;
        }

        /// <summary>
        /// args is a String[], so callers must convert numbers before passing them. string.Format
        /// throws if the template needs more arguments than are given.
        /// </summary>
        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
