/*
 * Supplies localized names for archive formats and the unarchive action. Each static property
 * passes a fixed English key to this class's Localize, which asks the locale inherited from
 * Strings for that key in the "Archive" table. When no locale is set or no translation comes back,
 * the key itself is returned. Nothing is cached, so every read repeats the lookup and reflects the
 * current locale.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class ArchiveStrings : Strings
    {    
        public static String CPIOArchive
        {
            get
            {
                // The literal is both the lookup key and the fallback text: with no locale this
                // property returns "CPIO archive" exactly, so rewording it changes the key and
                // loses any existing translation for it.
                return Localize("CPIO archive");
            }
        }

        public static String Unarchive
        {
            get
            {
                return Localize("Unarchive");
            }
        }

        public static String BinhexArchive
        {
            get
            {
                return Localize("BinHex archive");
            }
        }

        public static String CPGZArchive
        {
            get
            {
                return Localize("CPGZ archive");
            }
        }

        public static String Bzip2CompressedArchive
        {
            get
            {
                return Localize("bzip2 compressed archive");
            }
        }

        public static String ApplesingleArchive
        {
            get
            {
                return Localize("AppleSingle archive");
            }
        }

        public static String Bzip2CompressedTarArchive
        {
            get
            {
                return Localize("bzip2 compressed tar archive");
            }
        }

        public static String TarArchive
        {
            get
            {
                return Localize("tar archive");
            }
        }

        public static String Archive
        {
            get
            {
                return Localize("Archive");
            }
        }

        public static String MacbinaryArchive
        {
            get
            {
                return Localize("MacBinary archive");
            }
        }

        public static String ZIPArchive
        {
            get
            {
                return Localize("ZIP archive");
            }
        }

        public static String GzipCompressedTarArchive
        {
            get
            {
                return Localize("gzip compressed tar archive");
            }
        }

        public static String UuencodedArchive
        {
            get
            {
                return Localize("uuencoded archive");
            }
        }

        public static String GzipCompressedArchive
        {
            get
            {
                return Localize("gzip compressed archive");
            }
        }

        public static String UnixCompressedArchive
        {
            get
            {
                return Localize("unix compressed archive");
            }
        }

        public static String PAXArchive
        {
            get
            {
                return Localize("PAX archive");
            }
        }

        /// <summary>
        /// Static methods are not virtual: the unqualified calls in this class bind here and use
        /// the "Archive" table, while code that calls Strings.Localize directly does not reach this
        /// method.
        /// </summary>
        new public static String Localize(String localize)
        {
            // ?. skips the call when locale is null, and ?? covers both that case and a null
            // result, so a non-null key always yields a non-null string.
            return locale?.localize(localize, "Archive") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
