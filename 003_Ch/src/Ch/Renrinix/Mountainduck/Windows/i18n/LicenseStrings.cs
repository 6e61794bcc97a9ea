/*
 * License dialog texts from the License table. Because Localize is redeclared with new, calls
 * inside this class resolve to it rather than to the base lookup in Localizable. The params
 * overload translates the format first and then inserts the arguments.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class LicenseStrings : Strings
    {
        public static String Continue => Localize("Continue");

        public static String NotAValidRegistrationKey => Localize("Not a valid registration key");

        public static String ThisRegistrationKeyDoesNotAppearToBeValid => Localize("This registration key does not appear to be valid.");

        public static String YourRegistrationKeyHasBeenCopiedToTheApplicationSupportFolder => Localize("Your registration key has been copied to the Application Support folder.");

        new public static String Localize(String localize)
        {
            return locale?.localize(localize, "License") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
