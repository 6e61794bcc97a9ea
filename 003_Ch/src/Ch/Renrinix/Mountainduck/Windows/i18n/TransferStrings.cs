/*
 * Localized texts for transfer options: how many connections to open, what to do with files that
 * already exist, synchronization direction, bandwidth and log labels. Each property looks up its
 * English text in the "Transfer" table of the shared locale and falls back to that text.
 * P1Connections keeps a {0} item for a caller to fill with the count.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class TransferStrings : Strings
    {
        public static String RenameTransferredFilesWithATimestampAppendedToTheFilename
        {
            get
            {
                // This wording and RenameExistingFilesWithTimestampAppendedToFilename are
                // different keys, so each needs its own translation.
                return Localize("Rename transferred files with a timestamp appended to the filename");
            }
        }

        public static String UploadChangedAndMissingFiles
        {
            get
            {
                // The upload and download variants are separate keys and are translated
                // independently.
                return Localize("Upload changed and missing files");
            }
        }

        public static String Connections
        {
            get
            {
                return Localize("Connections");
            }
        }

        public static String PromptForActionOnEveryFile
        {
            get
            {
                return Localize("Prompt for action on every file");
            }
        }

        /// <summary>
        /// Will open the URL in the preferred browser
        /// </summary>
        public static String UseBrowserConnection
        {
            get
            {
                return Localize("Use browser connection");
            }
        }

        public static String DownloadChangedAndMissingFiles
        {
            get
            {
                return Localize("Download changed and missing files");
            }
        }

        public static String RenameExisting
        {
            get
            {
                // "Rename existing" and "Rename" are distinct keys, so the short and the qualified
                // label can differ in translation.
                return Localize("Rename existing");
            }
        }

        public static String SkipFilesThatMatchSizeModificationDateOrChecksum
        {
            get
            {
                // The commas are part of the key and must appear in the table entry exactly.
                return Localize("Skip files that match size, modification date or checksum");
            }
        }

        public static String URL
        {
            get
            {
                // The colon belongs to the key, as in "Local File:", so the label's punctuation
                // comes from the table.
                return Localize("URL:");
            }
        }

        public static String Skip
        {
            get
            {
                return Localize("Skip");
            }
        }

        public static String Move
        {
            get
            {
                return Localize("Move");
            }
        }

        public static String OpenMultipleConnections
        {
            get
            {
                // This and OpenSingleConnection are separate keys; the text only names the choice.
                return Localize("Open multiple connections");
            }
        }

        public static String OpenSingleConnection
        {
            get
            {
                return Localize("Open single connection");
            }
        }

        public static String P1Connections
        {
            get
            {
                // With no translation, string.Format on this value with "4" gives "4 Connections".
                // The wording stays plural for any count, including 1.
                return Localize("{0} Connections");
            }
        }

        public static String OverwriteAllFiles
        {
            get
            {
                return Localize("Overwrite all files");
            }
        }

        public static String LocalFile
        {
            get
            {
                return Localize("Local File:");
            }
        }

        public static String Rename
        {
            get
            {
                return Localize("Rename");
            }
        }

        public static String Resume
        {
            get
            {
                return Localize("Resume");
            }
        }

        public static String AppendExistingFiles
        {
            get
            {
                return Localize("Append existing files");
            }
        }

        public static String Overwrite
        {
            get
            {
                // "Overwrite" and "Overwrite all files" are separate keys.
                return Localize("Overwrite");
            }
        }

        public static String MoveFilesThatAlreadyExistToTheTrash
        {
            get
            {
                // "Trash" here is part of a sentence key and is not resolved through the Trash
                // property's own lookup.
                return Localize("Move files that already exist to the Trash");
            }
        }

        public static String RenameExistingFilesWithTimestampAppendedToFilename
        {
            get
            {
                return Localize("Rename existing files with timestamp appended to filename");
            }
        }

        public static String SkipTransferOfFilesThatAlreadyExist
        {
            get
            {
                return Localize("Skip transfer of files that already exist");
            }
        }

        public static String Mirror
        {
            get
            {
                return Localize("Mirror");
            }
        }

        public static String Compare
        {
            get
            {
                return Localize("Compare");
            }
        }

        public static String DownloadAndUpload
        {
            get
            {
                // The capitalized "Upload" is part of the key, so an entry with different casing
                // is a different key.
                return Localize("Download and Upload");
            }
        }

        public static String Log
        {
            get
            {
                return Localize("Log");
            }
        }

        public static String UnlimitedBandwidth
        {
            get
            {
                // Resolved in the "Transfer" table like every other label here.
                return Localize("Unlimited Bandwidth");
            }
        }

        public static String Trash
        {
            get
            {
                return Localize("Trash");
            }
        }

        new public static String Localize(String localize)
        {
            // If locale is null, or localize returns null, the English key is returned unchanged.
            return locale?.localize(localize, "Transfer") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {     
            // The count for P1Connections must be passed as a string. A translation that refers to
            // {1} with a single argument makes string.Format throw FormatException.
            return string.Format(Localize(format), args);
        }
    }
}
