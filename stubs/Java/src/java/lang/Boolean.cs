// Stand-in for the Java runtime (java.lang.Boolean).
namespace java.lang
{
    public sealed class Boolean
    {
        private readonly bool _value;

        public Boolean(bool value)
        {
            _value = value;
        }

        /// <summary>
        /// Java returns the cached TRUE or FALSE; here each call gives a new object.
        /// </summary>
        public static Boolean valueOf(bool value) => new Boolean(value);

        public bool booleanValue() => _value;

        public override bool Equals(object obj) => obj is Boolean b && b._value == _value;

        public override int GetHashCode() => _value.GetHashCode();

        public override string ToString() => _value ? "true" : "false";
    }
}
