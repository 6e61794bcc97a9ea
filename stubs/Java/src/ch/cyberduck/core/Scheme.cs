// Stand-in for the ch.cyberduck core library (the URL schemes the core knows).
using System.Linq;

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

        private Scheme(string name, int ordinal) : base(name, ordinal)
        {
        }

        public static Scheme[] values() => new[] { ftp, ftps, sftp, http, https, dav, davs, s3, file };

        public static bool isURL(string str) =>
            str != null && values().Any(s => str.StartsWith(s.name() + "://", System.StringComparison.OrdinalIgnoreCase));
    }
}
