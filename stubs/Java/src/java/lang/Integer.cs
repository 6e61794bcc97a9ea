// Stand-in for the Java runtime (java.lang.Integer).
namespace java.lang
{
    public sealed class Integer : Number
    {
        private readonly int _value;

        public Integer(int value)
        {
            _value = value;
        }

        /// <summary>
        /// Java caches small values; each call here gives a new object.
        /// </summary>
        public static Integer valueOf(int value) => new Integer(value);

        public override long longValue() => _value;
    }
}
