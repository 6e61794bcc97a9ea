// Stand-in for the ch.cyberduck core library (FailureDiagnostics: the kind of a failure).
namespace ch.cyberduck.core.threading
{
    public interface FailureDiagnostics
    {
        Type determine(System.Exception failure);

        public sealed class Type : java.lang.Enum
        {
            public enum __Enum
            {
                application,
                network,
                login,
                cancel,
                quota,
                antivirus,
                skip,
                unsupported
            }

            public static readonly Type application = new Type("application", 0);
            public static readonly Type network = new Type("network", 1);
            public static readonly Type login = new Type("login", 2);
            public static readonly Type cancel = new Type("cancel", 3);
            public static readonly Type quota = new Type("quota", 4);
            public static readonly Type antivirus = new Type("antivirus", 5);
            public static readonly Type skip = new Type("skip", 6);
            public static readonly Type unsupported = new Type("unsupported", 7);

            private Type(string name, int ordinal) : base(name, ordinal)
            {
            }
        }
    }
}
