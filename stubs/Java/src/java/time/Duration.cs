// Stand-in for the Java runtime (java.time.Duration).
namespace java.time
{
    public sealed class Duration
    {
        private readonly long millis;

        private Duration(long millis)
        {
            this.millis = millis;
        }

        /// <summary>
        /// Overflow wraps silently here; Java throws ArithmeticException.
        /// </summary>
        public static Duration ofMinutes(long minutes) => new Duration(minutes * 60000);

        public long toMillis() => millis;

        public long toMinutes() => millis / 60000;
    }
}
