// Stand-in for the Java runtime (java.lang.Throwable).
namespace java.lang
{
    public class Throwable : global::System.Exception
    {
        /// <summary>
        /// getMessage() gives .NET's default text here, not Java's null.
        /// </summary>
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public Throwable(string message, global::System.Exception cause) : base(message, cause)
        {
        }

        public string getMessage() => Message;

        public global::System.Exception getCause() => InnerException;
    }
}
