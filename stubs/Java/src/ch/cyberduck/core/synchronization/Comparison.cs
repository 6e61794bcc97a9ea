// Stand-in for the ch.cyberduck core library (Comparison: which side of a file changed).
namespace ch.cyberduck.core.synchronization
{
    public sealed class Comparison : java.lang.Enum
    {
        public enum __Enum
        {
            remote,
            equal,
            local,
            conflict,
            unknown
        }

        public static readonly Comparison remote = new Comparison("remote", 0);
        public static readonly Comparison equal = new Comparison("equal", 1);
        public static readonly Comparison local = new Comparison("local", 2);
        public static readonly Comparison conflict = new Comparison("conflict", 3);
        public static readonly Comparison unknown = new Comparison("unknown", 4);

        private Comparison(string name, int ordinal) : base(name, ordinal)
        {
        }
    }
}
