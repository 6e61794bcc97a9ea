// Stand-in for the Java runtime (java.lang.RuntimeException).
namespace java.lang
{
    public class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message)
        {
        }

        public RuntimeException(string message, global::System.Exception cause) : base(message, cause)
        {
        }
    }
}
