// Stand-in for the Java runtime (java.lang.Long).
namespace java.lang
{
    public sealed class Long : Number
    {
        private readonly long _value;

        public Long(long value)
        {
            _value = value;
        }

        /// <summary>
        /// Java caches small values; each call here gives a new object.
        /// </summary>
        public static Long valueOf(long value) => new Long(value);

        public override long longValue() => _value;
    }
}
