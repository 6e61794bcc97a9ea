// Stand-in for the Java runtime (java.lang.IllegalStateException).
namespace java.lang
{
    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message)
        {
        }
    }
}
