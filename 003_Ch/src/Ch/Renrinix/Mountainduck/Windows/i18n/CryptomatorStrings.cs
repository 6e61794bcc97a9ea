/*
 * Localized texts for creating, unlocking and locking an encrypted vault, and for rating
 * passphrase strength. Each is resolved by its English key in the "Cryptomator" table of the
 * shared locale, with the key as fallback. The two prompts that carry {0} are returned
 * unformatted, and a caller inserts the vault name.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class CryptomatorStrings : Strings
    {
        public static String Strong
        {
            get
            {
                return Localize("Strong");
            }
        }

        public static String ProvideYourPassphraseToUnlockTheCryptomatorVaultP1
        {
            get
            {
                // With no translation, string.Format on this value with "Docs" puts Docs where {0}
                // stands, at the end of the sentence.
                return Localize("Provide your passphrase to unlock the Cryptomator Vault {0}");
            }
        }

        public static String ConfirmPassphrase
        {
            get
            {
                return Localize("Confirm Passphrase");
            }
        }

        public static String LockVault
        {
            get
            {
                return Localize("Lock Vault");
            }
        }

        public static String UnlockVault
        {
            get
            {
                return Localize("Unlock Vault");
            }
        }

        public static String Weak
        {
            get
            {
                return Localize("Weak");
            }
        }

        public static String Fair
        {
            get
            {
                return Localize("Fair");
            }
        }

        public static String Encrypted
        {
            get
            {
                return Localize("Encrypted");
            }
        }

        public static String VeryWeak
        {
            get
            {
                return Localize("Very weak");
            }
        }

        public static String VeryStrong
        {
            get
            {
                return Localize("Very strong");
            }
        }

        public static String Passphrase
        {
            get
            {
                return Localize("Passphrase");
            }
        }

        public static String ProvideAPassphraseForTheCryptomatorVaultP1
        {
            get
            {
                return Localize("Provide a passphrase for the Cryptomator Vault {0}");
            }
        }

        public static String Decrypted
        {
            get
            {
                return Localize("Decrypted");
            }
        }

        public static String CreateVault
        {
            get
            {
                return Localize("Create Vault");
            }
        }

        new public static String Localize(String localize)
        {
            return locale?.localize(localize, "Cryptomator") ?? localize;
        }

        /// <summary>
        /// Passing a property's value here instead of the English key looks up the already
        /// translated text a second time as a key; with no locale or no matching entry, that second
        /// lookup returns it unchanged.
        /// </summary>
        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
