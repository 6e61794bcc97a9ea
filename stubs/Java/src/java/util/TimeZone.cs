// Stand-in for the Java runtime (java.util.TimeZone).
namespace java.util
{
    public sealed class TimeZone
    {
        private readonly string id;

        private TimeZone(string id)
        {
            this.id = id;
        }

        /// <summary>
        /// An unknown ID is kept as given; Java falls back to GMT.
        /// </summary>
        public static TimeZone getTimeZone(string id) => new TimeZone(id);

        public string getID() => id;

        public override bool Equals(object obj) => obj is TimeZone t && t.id == id;

        public override int GetHashCode() => id?.GetHashCode() ?? 0;
    }
}
