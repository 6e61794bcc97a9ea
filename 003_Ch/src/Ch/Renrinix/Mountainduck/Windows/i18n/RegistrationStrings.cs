/*
 * Registration and trial texts from the Registration table. Properties with P1 in the name return
 * a pattern holding {0} for the caller to fill after translation. A missing locale or null answer
 * yields the English key.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class RegistrationStrings : Strings
    {
        public static String Buy => Localize("Buy");

        public static String MissingRegistration => Localize("Missing Registration");

        public static String NoValidRegistrationKeyFoundPleasePurchaseALicense => Localize("No valid registration key found. Please purchase a license.");

        public static String RequestTrial => Localize("Request Trial");

        public static String ThanksForYourPurchase => Localize("Thanks for your purchase!");

        /// <summary>
        /// Untranslated, string.Format(TheApplicationWillQuitInP1Minutes, 5) gives "The application
        /// will quit in 5 minutes."
        /// </summary>
        public static String TheApplicationWillQuitInP1Minutes => Localize("The application will quit in {0} minutes.");

        public static String Upgrade => Localize("Upgrade");

        public static String YourTrialKeyWillExpireOnP1 => Localize("Your trial key will expire on {0}.");

        new public static String Localize(String localize)
        {
            return locale?.localize(localize, "Registration") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
