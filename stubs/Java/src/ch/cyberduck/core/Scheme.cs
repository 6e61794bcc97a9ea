// Stand-in for the ch.cyberduck core library (URL schemes).
using System.Text.RegularExpressions;

namespace ch.cyberduck.core
{
    public sealed class Scheme : java.lang.Enum
    {
        public static readonly Scheme ftp = new Scheme("ftp", 0);
        public static readonly Scheme ftps = new Scheme("ftps", 1);
        public static readonly Scheme sftp = new Scheme("sftp", 2);
        public static readonly Scheme http = new Scheme("http", 3);
        public static readonly Scheme https = new Scheme("https", 4);
        public static readonly Scheme dav = new Scheme("dav", 5);
        public static readonly Scheme davs = new Scheme("davs", 6);
        public static readonly Scheme s3 = new Scheme("s3", 7);
        public static readonly Scheme file = new Scheme("file", 8);

        private static readonly Regex Url = new Regex("^[A-Za-z][A-Za-z0-9+.-]*://");

        private Scheme(string name, int ordinal) : base(name, ordinal)
        {
        }

        /// <summary>
        /// Only nine schemes are listed in this stub; the library's Scheme has more.
        /// </summary>
        public static Scheme[] values() => new[] { ftp, ftps, sftp, http, https, dav, davs, s3, file };

        public static bool isURL(string text) => text != null && Url.IsMatch(text);
    }
}
