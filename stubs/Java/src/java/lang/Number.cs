// Stand-in for the Java runtime (java.lang.Number).
namespace java.lang
{
    public abstract class Number
    {
        public abstract long longValue();

        public int intValue() => (int)longValue();
        public virtual double doubleValue() => longValue();

        public override bool Equals(object obj) => obj != null && obj.GetType() == GetType() && ((Number)obj).longValue() == longValue();

        /// <summary>
        /// Hashes can differ from Java's: Integer -1 hashes to 0 here, -1 in Java.
        /// </summary>
        public override int GetHashCode() => longValue().GetHashCode();

        public override string ToString() => longValue().ToString();
    }
}
