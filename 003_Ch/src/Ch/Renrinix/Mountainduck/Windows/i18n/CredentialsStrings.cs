/*
 * Credentials prompt texts from the Credentials table, with the English key returned when the
 * locale is absent or yields null. The params overload translates the pattern before string.Format
 * fills it.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class CredentialsStrings : Strings
    {
        public static String DontShowAgain => Localize("Don't show again");

        public static String SelectThePrivateKeyInPEMOrPuttyFormat => Localize("Select the private key in PEM or PuTTY format");

        new public static String Localize(String localize)
        {
            return locale?.localize(localize, "Credentials") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
