// Stand-in for the Java runtime (java.lang.Exception).
namespace java.lang
{
    public class Exception : Throwable
    {
        /// <summary>
        /// getMessage() gives .NET's default text here, not Java's null.
        /// </summary>
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }

        public Exception(string message, global::System.Exception cause) : base(message, cause)
        {
        }
    }
}
