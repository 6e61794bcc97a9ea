// Stand-in for the ch.cyberduck core library (ThreadPool: background threads of a priority).
namespace ch.cyberduck.core.threading
{
    public interface ThreadPool
    {
        public sealed class Priority : java.lang.Enum
        {
            public enum __Enum
            {
                low,
                norm,
                high
            }

            public static readonly Priority low = new Priority("low", 0);
            public static readonly Priority norm = new Priority("norm", 1);
            public static readonly Priority high = new Priority("high", 2);

            private Priority(string name, int ordinal) : base(name, ordinal)
            {
            }

            /// <summary>
            /// A null name ends in the throw here, where Java's valueOf throws
            /// NullPointerException, and the message leaves out the enum type that Java names.
            /// </summary>
            public static Priority valueOf(string name) => name switch
            {
                "low" => low,
                "high" => high,
                "norm" => norm,
                _ => throw new java.lang.IllegalArgumentException("No enum constant " + name)
            };

            public global::System.Threading.ThreadPriority ToThreadPriority() => ordinal() switch
            {
                0 => global::System.Threading.ThreadPriority.BelowNormal,
                2 => global::System.Threading.ThreadPriority.AboveNormal,
                _ => global::System.Threading.ThreadPriority.Normal
            };
        }
    }
}
