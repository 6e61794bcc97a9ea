/*
 * Localized explanations for connection failures and a support contact, resolved by English key in
 * the "Support" table of the shared locale with the key as fallback.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class SupportStrings : Strings
    {
        /// <summary>
        /// Connection refused
        /// </summary>
        public static String PleaseContactYourWebHostingServiceProviderForAssistance
        {
            get
            {
                return Localize("Please contact your web hosting service provider for assistance");
            }
        }

        public static String PleaseOpenATicketAtP1
        {
            get
            {
                // Only this key has a {0} item. With no translation, string.Format on this value
                // with "the support site" yields "Please open a ticket at the support site".
                return Localize("Please open a ticket at {0}");
            }
        }

        /// <summary>
        /// Connection refused
        /// </summary>
        public static String TheConnectionAttemptWasRejectedTheServerMayBeDownOrYourNetworkMayNotBeProperlyConfigured
        {
            get
            {
                // The sentences of this message form one key, and a table entry must match all of
                // them, commas included.
                return Localize("The connection attempt was rejected. The server may be down, or your network may not be properly configured.");
            }
        }

        /// <summary>
        /// Could not find the ftp connection server address
        /// </summary>
        public static String DNSIsTheNetworkServiceThatTranslatesAServerNameToItsInternetAddressThisErrorIsMostOftenCausedByHavingNoConnectionToTheInternetOrAMisconfiguredNetworkItCanAlsoBeCausedByAnUnresponsiveDNSServerOrAFirewallPreventingAccessToTheNetwork
        {
            get
            {
                // The paragraph is one key, and its sentences are not looked up separately, so a
                // partial translation cannot be used.
                return Localize("DNS is the network service that translates a server name to its Internet address. This error is most often caused by having no connection to the Internet or a misconfigured network. It can also be caused by an unresponsive DNS server or a firewall preventing access to the network.");
            }
        }

        new public static String Localize(String localize)
        {
        	// A missing locale or a null result falls back to the English key, so these messages
        	// still show in English.
        	return locale?.localize(localize, "Support") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
