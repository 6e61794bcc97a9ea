/*
 * Localized labels for cloud storage account settings, each looked up by its English text in the
 * "Azure" table of the locale shared through Strings, with that text returned when no translation
 * is found.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class AzureStrings : Strings
    {
        public static String PrimaryAccessKey
        {
            get
            {
                return Localize("Primary Access Key");
            }
        }

        /// <summary>
        /// The bookmark name for Azure Blob Store.
        /// </summary>
        public static String WindowsAzureCloudStorage
        {
            get
            {
                return Localize("Windows Azure Cloud Storage");
            }
        }

        /// <summary>
        /// Name shown in Preferences
        /// </summary>
        public static String WindowsAzureCDN
        {
            get
            {
                return Localize("Windows Azure CDN");
            }
        }

        public static String StorageAccountName
        {
            get
            {
                return Localize("Storage Account Name");
            }
        }
        new public static String Localize(String localize)
        {

            // Strings.locale names the same inherited static member that the other classes read
            // unqualified, so one locale serves every table.
            return Strings.locale?.localize(localize, "Azure") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            // The key is translated first and formatted second, so the table entry must keep the
            // same {0}-style items that the caller supplies arguments for.
            String s = Localize(format);
            return string.Format(s, args);
        }
    }
}
