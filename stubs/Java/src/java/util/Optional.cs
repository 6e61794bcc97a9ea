// Stand-in for the Java runtime (java.util.Optional).
namespace java.util
{
    /// <summary>
    /// Optionals holding equal values are unequal here, unlike Java's.
    /// </summary>
    public sealed class Optional
    {
        private readonly object value;

        private Optional(object value)
        {
            this.value = value;
        }

        public static Optional empty() => new Optional(null);

        public static Optional ofNullable(object value) => new Optional(value);

        public bool isPresent() => value != null;

        public object get() => value ?? throw new NoSuchElementException();
    }
}
