// Stand-in for the Java runtime (java.lang.IllegalArgumentException).
namespace java.lang
{
    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }
}
