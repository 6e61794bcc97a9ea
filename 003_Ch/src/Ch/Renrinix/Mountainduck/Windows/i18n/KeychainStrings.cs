/*
 * Localized texts for certificate trust prompts, password saving and client certificate selection.
 * Each is resolved by its English key in the "Keychain" table of the shared locale, with the key
 * as fallback. The warning messages keep a {0} item in place for the server name, which a caller
 * must fill.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class KeychainStrings : Strings
    {
        /// <summary>
        /// Shown in Certificate Trust hint
        /// </summary>
        public static String AlwaysTrust
        {
            get
            {
                return Localize("Always Trust");
            }
        }

        /// <summary>
        /// Message in Certificate Trust hint
        /// </summary>
        public static String TheCertificateForThisServerIsNotYetValidYouMightBeConnectingToAServerThatIsPretendingToBeP1WhichCouldPutYourConfidentialInformationAtRiskWouldYouLikeToConnectToTheServerAnyway
        {
            get
            {
                // With no translation, string.Format on this text and a host name puts the host
                // right after "pretending to be". If a translated entry omits {0}, string.Format
                // ignores the extra argument, so the host is silently dropped.
                return Localize("The certificate for this server is not yet valid. You might be connecting to a server that is pretending to be {0} which could put your confidential information at risk. Would you like to connect to the server anyway?");
            }
        }

        /// <summary>
        /// Shown in Certificate Trust hint
        /// </summary>
        public static String ShowCertificate
        {
            get
            {
                return Localize("Show Certificate");
            }
        }

        public static String TheCertificateForThisServerIsInvalidYouMightBeConnectingToAServerThatIsPretendingToBeP1WhichCouldPutYourConfidentialInformationAtRiskWouldYouLikeToConnectToTheServerAnyway
        {
            get
            {
                // Each of the four certificate warnings is its own key even though they share the
                // trailing sentences, so each needs its own table entry.
                return Localize("The certificate for this server is invalid. You might be connecting to a server that is pretending to be {0} which could put your confidential information at risk. Would you like to connect to the server anyway?");
            }
        }

        public static String TheCertificateForThisServerWasSignedByAnUnknownCertifyingAuthorityYouMightBeConnectingToAServerThatIsPretendingToBeP1WhichCouldPutYourConfidentialInformationAtRiskWouldYouLikeToConnectToTheServerAnyway
        {
            get
            {
                return Localize("The certificate for this server was signed by an unknown certifying authority. You might be connecting to a server that is pretending to be {0} which could put your confidential information at risk. Would you like to connect to the server anyway?");
            }
        }

        public static String CertificateError
        {
            get
            {
                return Localize("Certificate Error");
            }
        }

        public static String TheCertificateForThisServerHasExpiredYouMightBeConnectingToAServerThatIsPretendingToBeP1WhichCouldPutYourConfidentialInformationAtRiskWouldYouLikeToConnectToTheServerAnyway
        {
            get
            {
                return Localize("The certificate for this server has expired. You might be connecting to a server that is pretending to be {0} which could put your confidential information at risk. Would you like to connect to the server anyway?");
            }
        }

        public static String SavePassword
        {
            get
            {
                return Localize("Save Password");
            }
        }

        public static String TheServerRequiresACertificateToValidateYourIdentitySelectTheCertificateToAuthenticateYourselfToP1
        {
            get
            {
                // Here {0} sits directly before the final period, so the filled-in value is
                // followed by "." in the untranslated text.
                return Localize("The server requires a certificate to validate your identity. Select the certificate to authenticate yourself to {0}.");
            }
        }

        new public static String Localize(String localize)
        {
            // A null from the locale lookup is treated like a missing locale, and the English key
            // is shown.
            return locale?.localize(localize, "Keychain") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            // The format is translated before substitution, so a translation may move {0} anywhere
            // in the sentence and the argument still lands in it.
            return string.Format(Localize(format), args);
        }
    }
}
