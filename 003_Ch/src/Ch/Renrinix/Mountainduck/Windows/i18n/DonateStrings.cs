/*
 * Localized texts for the donation prompt: its titles, message, purchase and registration buttons,
 * and the option to hide it. Each is resolved by its English key in the "Donate" table of the
 * shared locale, with the key as fallback.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class DonateStrings : Strings
    {
        /// <summary>
        /// Message in Donate Panel
        /// </summary>
        public static String ThisIsFreeSoftwareButItStillCostsMoneyToWriteSupportAndDistributeItIfYouEnjoyUsingItPleaseConsiderADonationToTheAuthorsOfThisSoftwareItWillHelpToMakeCyberduckEvenBetter
        {
            get
            {
                // The whole paragraph, punctuation included, is the lookup key. Changing a single
                // comma or the final exclamation mark means the table entry no longer matches, and
                // the English text is shown.
                return Localize("This is free software, but it still costs money to write, support, and distribute it. If you enjoy using it, please consider a donation to the authors of this software. It will help to make Cyberduck even better!");
            }
        }

        /// <summary>
        /// Button in Donate Panel
        /// </summary>
        public static String BuyInMacAppStore
        {
            get
            {
                return Localize("Buy in Mac App Store");
            }
        }

        public static String BuyInWindowsStore
        {
            get
            {
                return Localize("Buy in Windows Store");
            }
        }

        /// <summary>
        /// Title of Donate Panel
        /// </summary>
        public static String PleaseDonate
        {
            get
            {
                return Localize("Please Donate");
            }
        }

        public static String AsAContributorToCyberduckYouReceiveARegistrationKeyThatDisablesThisPrompt
        {
            get
            {
                // This sentence is a separate key from the message above, so each needs its own
                // table entry.
                return Localize("As a contributor to Cyberduck, you receive a registration key that disables this prompt.");
            }
        }

        public static String RegistrationKey
        {
            get
            {
                return Localize("Registration Key");
            }
        }

        /// <summary>
        /// Button in Donate Panel
        /// </summary>
        public static String Donate
        {
            get
            {
                return Localize("Donate");
            }
        }

        /// <summary>
        /// Button in Donate Panel (this is a "default" button in the panel)
        /// </summary>
        public static String Later
        {
            get
            {
       	        return Localize("Later");
            }
        }

        /// <summary>
        /// Option in Donate Panel
        /// </summary>
        public static String DontShowAgainForThisVersion
        {
            get
            {
                // The straight apostrophe in "Don't" is part of the key, so a table entry written
                // with a typographic apostrophe would not match.
                return Localize("Don't show again for this version");
            }
        }

        /// <summary>
        /// Title of Donate Panel
        /// </summary>
        public static String ThankYouForUsingCyberduck
        {
            get
            {
        	    return Localize("Thank you for using Cyberduck!");
            }
        }


        new public static String Localize(String localize)
        {
        	// Strings.locale is the same static member the other classes read unqualified, so
        	// setting it once changes the result of every table lookup.
        	return Strings.locale?.localize(localize, "Donate") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            // args arrives as String[], so numbers must be turned into strings by the caller
            // before they can fill {0}-style items.
            return string.Format(Localize(format), args);
        }
    }
}
