/*
 * Localized texts for share and upload-account features: success messages, environment update
 * notices, the decryption password prompt, a virus scan result and many error entries. Each is
 * resolved by its English key in the "SDS" table of the shared locale, with the key as fallback.
 * The error properties are named after the key's digits without the minus sign. Their keys are the
 * bare codes, so any readable message exists only if the table supplies it.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class SDSStrings : Strings
    {
        /// <summary>
        /// Alert title
        /// </summary>
        public static String DecryptionPasswordRequired
        {
            get
            {
                // Only the first word of this key is capitalized; it must be matched as written,
                // like every key here.
                return Localize("Decryption password required");
            }
        }

        /// <summary>
        /// Success message when shares have been successfully created. %@ will be replaced with name of file or folder
        /// </summary>
        public static String YouHaveSuccessfullyCreatedAShareLinkForP1
        {
            get
            {
                // The key carries a {0} item. With no translation, string.Format on this value
                // with "report.pdf" gives "You have successfully created a share link for
                // report.pdf."
                return Localize("You have successfully created a share link for {0}.");
            }
        }

        public static String DRACOONEnvironmentNeedsToBeUpdated
        {
            get
            {
                return Localize("DRACOON environment needs to be updated");
            }
        }

        /// <summary>
        /// Share error
        /// </summary>
        public static String Error90057
        {
            get
            {
                // The name drops the minus sign: Error90057 looks up "Error -90057", and without a
                // translation the user sees exactly that text.
                return Localize("Error -90057");
            }
        }

        /// <summary>
        /// Upload error
        /// </summary>
        public static String Error80021
        {
            get
            {
                // Nothing in this class maps a number to a property at run time, so a new code
                // needs its own property with its own key and a matching table entry.
                return Localize("Error -80021");
            }
        }

        public static String Error80006
        {
            get
            {
                return Localize("Error -80006");
            }
        }

        public static String Error80008
        {
            get
            {
                return Localize("Error -80008");
            }
        }

        /// <summary>
        /// Share error
        /// </summary>
        public static String Error70022
        {
            get
            {
                // Neighbouring codes such as -70022, -70021 and -70020 are separate keys and share
                // no entry.
                return Localize("Error -70022");
            }
        }

        public static String Error70021
        {
            get
            {
                return Localize("Error -70021");
            }
        }

        /// <summary>
        /// Share error
        /// </summary>
        public static String Error70020
        {
            get
            {
                return Localize("Error -70020");
            }
        }

        public static String Error70104
        {
            get
            {
                return Localize("Error -70104");
            }
        }

        public static String Error70105
        {
            get
            {
                return Localize("Error -70105");
            }
        }

        public static String Error70560
        {
            get
            {
                return Localize("Error -70560");
            }
        }

        /// <summary>
        /// Auth error
        /// </summary>
        public static String Error70501
        {
            get
            {
                // The property returns only the looked-up text, and the meaning named in the
                // summary has to come from the table's entry for "Error -70501".
                return Localize("Error -70501");
            }
        }

        public static String Error40002
        {
            get
            {
                return Localize("Error -40002");
            }
        }

        public static String Error40001
        {
            get
            {
                return Localize("Error -40001");
            }
        }

        public static String Error40010
        {
            get
            {
                return Localize("Error -40010");
            }
        }

        public static String Error40751
        {
            get
            {
                return Localize("Error -40751");
            }
        }

        /// <summary>
        /// Share error when user wants to create a share without need of encryption without needed app role
        /// </summary>
        public static String Error40755
        {
            get
            {
                // As with every error here, the explanation in the summary is not in the key;
                // without a table entry only "Error -40755" is shown.
                return Localize("Error -40755");
            }
        }

        public static String Error40756
        {
            get
            {
                return Localize("Error -40756");
            }
        }

        public static String Error40763
        {
            get
            {
                return Localize("Error -40763");
            }
        }

        public static String Error40761
        {
            get
            {
                return Localize("Error -40761");
            }
        }

        public static String Error41054
        {
            get
            {
                return Localize("Error -41054");
            }
        }

        /// <summary>
        /// Auth error
        /// </summary>
        public static String Error10005
        {
            get
            {
                // Properties are not in numeric order, so search by name rather than position when
                // adding a code.
                return Localize("Error -10005");
            }
        }

        /// <summary>
        /// Auth error
        /// </summary>
        public static String Error10004
        {
            get
            {
                return Localize("Error -10004");
            }
        }

        public static String Error10003
        {
            get
            {
                return Localize("Error -10003");
            }
        }

        /// <summary>
        /// Auth error
        /// </summary>
        public static String Error10010
        {
            get
            {
                return Localize("Error -10010");
            }
        }

        public static String Error10106
        {
            get
            {
                return Localize("Error -10106");
            }
        }

        /// <summary>
        /// Auth error
        /// </summary>
        public static String Error10107
        {
            get
            {
                return Localize("Error -10107");
            }
        }

        /// <summary>
        /// Auth error
        /// </summary>
        public static String Error10104
        {
            get
            {
                return Localize("Error -10104");
            }
        }

        public static String Error10105
        {
            get
            {
                return Localize("Error -10105");
            }
        }

        /// <summary>
        /// Auth error
        /// </summary>
        public static String Error10103
        {
            get
            {
                return Localize("Error -10103");
            }
        }

        /// <summary>
        /// Auth error
        /// </summary>
        public static String Error10100
        {
            get
            {
                return Localize("Error -10100");
            }
        }

        /// <summary>
        /// error when AV scanner flags the file
        /// </summary>
        public static String TheAVScannerDetectedThatTheFileCouldBeMalicious
        {
            get
            {
                // This full-sentence key has no final period, and a table entry must match it that
                // way.
                return Localize("The AV scanner detected that the file could be malicious");
            }
        }

        /// <summary>
        /// Success message when anonymous upload accounts have been successfully created. %@ will be replaced with name of file or folder
        /// </summary>
        public static String YouHaveSuccessfullyCreatedTheUploadAccountP1
        {
            get
            {
                // Unlike the share link message, this key ends right after {0} with no period, so
                // the formatted text ends with the account name.
                return Localize("You have successfully created the upload account {0}");
            }
        }

        public static String YourDRACOONEnvironmentIsOutdatedAndNoLongerWorksWithThisApplicationPleaseContactYourAdministrator
        {
            get
            {
                // The two sentences form one key, so they cannot be translated separately.
                return Localize("Your DRACOON environment is outdated and no longer works with this application. Please contact your administrator.");
            }
        }

        public static String EnterYourDecryptionPasswordToAccessEncryptedDataRooms
        {
            get
            {
                // Like the alert title above, this is a separate key, so the title and this
                // message are translated independently.
                return Localize("Enter your decryption password to access encrypted data rooms.");
            }
        }

        public static String P1ShareSCreated
        {
            get
            {
    	        // With no translation, Localize("{0} Share(s) created", "3") returns "3 Share(s)
    	        // created". The count must be passed as a string because args is String[], and
    	        // "(s)" stays the same for any count.
    	        return Localize("{0} Share(s) created");
            }

        }
        new public static String Localize(String localize)
        {
        	// If locale is null or returns null, the English key is used, so an error property
        	// then yields its bare code text.
        	return Strings.locale?.localize(localize, "SDS") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            // Calling this with a property value instead of the English key would look up the
            // translated text again as a key; untranslated text passes through unchanged.
            return string.Format(Localize(format), args);
        }

    }
}
