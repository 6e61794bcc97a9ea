// Stand-in for the ch.cyberduck core library (Protocol: the kind of remote storage a bookmark connects to).
namespace ch.cyberduck.core
{
    public interface Protocol
    {
        string getIdentifier();

        string getName();

        Type getType();

        string getDefaultHostname();

        int getDefaultPort();

        string getDefaultPath();

        bool isEnabled();

        bool isBundled();

        bool isHostnameConfigurable();

        bool isPortConfigurable();

        bool isPathConfigurable();

        bool isEncodingConfigurable();

        bool isAnonymousConfigurable();

        bool isUTCTimezone();

        Session createSession(Host host);

        string[] getSchemes();

        string getOAuthRedirectUrl();

        object getFeature(java.lang.Class type);

        public sealed class Type : java.lang.Enum
        {
            public enum __Enum
            {
                file,
                sftp,
                googledrive,
                googlestorage,
                sds,
                ftp
            }

            /// <summary>
            /// Only six types are defined in this stub; the library's Protocol.Type has more, such
            /// as s3, dav and azure.
            /// </summary>
            public static readonly Type file = new Type("file", 0);
            public static readonly Type sftp = new Type("sftp", 1);
            public static readonly Type googledrive = new Type("googledrive", 2);
            public static readonly Type googlestorage = new Type("googlestorage", 3);
            public static readonly Type sds = new Type("sds", 4);
            public static readonly Type ftp = new Type("ftp", 5);

            private Type(string name, int ordinal) : base(name, ordinal)
            {
            }
        }
    }
}
