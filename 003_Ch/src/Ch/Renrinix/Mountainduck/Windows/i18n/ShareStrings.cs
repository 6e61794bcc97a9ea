/*
 * Localized labels, placeholders and help tips for the panel that creates a download share:
 * recipients, password, SMS delivery, expiration, download limit and notifications. Each property
 * looks up its English text in the "Share" table of the shared locale and returns that text when
 * no translation comes back. No key here contains braces, so the argument overload with no
 * arguments returns the localized text unchanged.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class ShareStrings : Strings
    {
        /// <summary>
        /// Notification to owner of file
        /// </summary>
        public static String NotifyOnDownloads
        {
            get
            {
                return Localize("Notify on downloads");
            }
        }

        public static String MaximumNumberOfDownloads
        {
            get
            {
                return Localize("Maximum number of downloads");
            }
        }

        public static String Advanced
        {
            get
            {
                return Localize("Advanced");
            }
        }

        public static String RepeatPassword
        {
            get
            {
                // "Repeat password" and "Password" are separate keys, each needing its own entry.
                return Localize("Repeat password");
            }
        }

        public static String Settings
        {
            get
            {
                return Localize("Settings");
            }
        }

        public static String SendShareTo
        {
            get
            {
                // The colon is part of the key, as with "Your message:" and "Send password via
                // SMS:".
                return Localize("Send share to:");
            }
        }

        /// <summary>
        /// Placeholder in Create Download Share panel for email addresses
        /// </summary>
        public static String EnterTheEmailAddressesOfTheDesiredRecipientsHereIfThereAreMultipleRecipientsSeparateTheAddressesWithASemicolon
        {
            get
            {
                // The key contains typographic quotes around the semicolon. A table entry written
                // with straight quotes will not match, and the English text is shown.
                return Localize("Enter the email addresses of the desired recipients here. If there are multiple recipients, separate the addresses with a semicolon ‘;’.");
            }
        }

        /// <summary>
        /// Label to specify the dateline of a share
        /// </summary>
        public static String ExpirationDate
        {
            get
            {
                return Localize("Expiration date");
            }
        }

        /// <summary>
        /// Button cancel
        /// </summary>
        public static String Cancel
        {
            get
            {
                // Resolved only in the "Share" table, independently of "Cancel" in the other
                // tables.
                return Localize("Cancel");
            }
        }

        public static String Subject
        {
            get
            {
                return Localize("Subject");
            }
        }

        public static String YourMessage
        {
            get
            {
                return Localize("Your message:");
            }
        }

        /// <summary>
        /// Opt-In if to show the name of the creator of the share
        /// </summary>
        public static String ShowNameOfCreatorPublicly
        {
            get
            {
                return Localize("Show name of creator publicly");
            }
        }

        public static String SendShareViaEmail
        {
            get
            {
                return Localize("Send share via email");
            }
        }

        public static String SendPasswordViaSMS
        {
            get
            {
                // This label ends with a colon while "Send share via email" does not, because each
                // label's punctuation comes from its own key.
                return Localize("Send password via SMS:");
            }
        }

        /// <summary>
        /// Helptip for Create Download Share panel
        /// </summary>
        public static String IfYouWantToSendThePasswordAutomaticallyToCertainRecipientsViaSMSEnterTheirMobileNumbersHereIfNecessarySeparateSeveralMobilePhoneNumbersBySemicolonThePasswordTransmissionViaSMSOffersIncreasedSecurityAndCanPreventThePasswordFromReachingUnauthorizedHands
        {
            get
            {
                // "(;)" is plain text. Only braces are format syntax, and this key has none, so
                // formatting leaves it intact.
                return Localize("If you want to send the password automatically to certain recipients via SMS, enter their mobile numbers here. If necessary, separate several mobile phone numbers by semicolon (;). The password transmission via SMS offers increased security and can prevent the password from reaching unauthorized hands.");
            }
        }

        public static String IfYouSetAPasswordItHasToBeEnteredWhenTheLinkIsOpenedTheSharedFileCannotBeDownloadedWithoutEnteringTheCorrectPasswordThePasswordIsNotSentInTheEmailPleaseInformTheRecipientAboutThePasswordInADifferentWayThePasswordMustMeetTheFollowingCriteriaAtLeast8CharactersLettersAndNumbers
        {
            get
            {
                // The password rule appears only as text; nothing in this class checks a password
                // against it.
                return Localize("If you set a password, it has to be entered when the link is opened. The shared file cannot be downloaded without entering the correct password. The password is not sent in the email. Please inform the recipient about the password in a different way. The password must meet the following criteria: at least 8 characters, letters and numbers");
            }
        }

        public static String ActivateToReceiveAnEmailNotificationEachTimeTheFileIsDownloaded
        {
            get
            {
                return Localize("Activate to receive an email notification each time the file is downloaded");
            }
        }

        /// <summary>
        /// Label for one or more
        /// </summary>
        public static String EmailAddressEs
        {
            get
            {
                // "(es)" is literal, and the same text is returned whatever the number of
                // addresses.
                return Localize("Email address(es)");
            }
        }

        public static String Create
        {
            get
            {
                // "Create" is also a key in the "Folder" table, and the two lookups are
                // independent.
                return Localize("Create");
            }
        }

        public static String Annotations
        {
            get
            {
                return Localize("Annotations");
            }
        }

        /// <summary>
        /// Helptip for Create Download Share expiration date
        /// </summary>
        public static String TheExpirationDateShowsTheLastDayOnWhichTheLinkIsValidAfterTheDateHasExpiredTheFileCanNoLongerBeDownloadedWithThisLink
        {
            get
            {
                // The two sentences form one key, so editing either one breaks the match with an
                // existing entry.
                return Localize("The expiration date shows the last day on which the link is valid. After the date has expired, the file can no longer be downloaded with this link.");
            }
        }

        public static String Password
        {
            get
            {
                return Localize("Password");
            }
        }

        public static String CreateDownloadShare
        {
            get
            {
                return Localize("Create Download Share");
            }
        }

        /// <summary>
        /// Label for one or more
        /// </summary>
        public static String MobilePhoneNumberS
        {
            get
            {
                return Localize("Mobile phone number(s)");
            }
        }

        new public static String Localize(String localize)
        {
            // With locale null, each label here comes back as its English key, e.g. "Expiration
            // date".
            return locale?.localize(localize, "Share") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            // Extra args are ignored by string.Format when the translated text has no items, so a
            // translation without braces still formats without error.
            return string.Format(Localize(format), args);
        }
    }
}
