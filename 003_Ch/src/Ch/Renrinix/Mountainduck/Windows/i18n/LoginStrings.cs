/*
 * Localized texts for the login dialog, resolved by English key in the "Login" table of the shared
 * locale with the key as fallback.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class LoginStrings : Strings
    {       
        public static String AddToKeychain
        {
            get
            {
                return Localize("Add to Keychain");
            }
        }

        public static String SSHPrivateKey
        {
            get
            {
                // The trailing colon belongs to the key, so the label's colon comes from the table
                // entry and can be changed only there.
                return Localize("SSH Private Key:");
            }
        }

        /// <summary>
        /// A cancel button to close dialog and do no change.
        /// </summary>
        public static String Cancel
        {
            get
            {
                // Resolved in the "Login" table, independently of the "Cancel" keys in other
                // tables.
                return Localize("Cancel");
            }
        }

        /// <summary>
        /// Login dialog
        /// </summary>
        public static String Login
        {
            get
            {
                return Localize("Login");
            }
        }

        /// <summary>
        /// Anonymous Login
        /// </summary>
        public static String AnonymousLogin
        {
            get
            {
                return Localize("Anonymous Login");
            }
        }

        new public static String Localize(String localize)
        {
            // Returns the key itself when locale is null; for example, AnonymousLogin then yields
            // "Anonymous Login".
            return locale?.localize(localize, "Login") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
