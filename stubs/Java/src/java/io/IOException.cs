// Stand-in for the Java runtime (java.io.IOException).
namespace java.io
{
    public class IOException : java.lang.Exception
    {
        public IOException(string message, global::System.Exception cause) : base(message, cause)
        {
        }

        /// <summary>
        /// Java sets the message to cause.toString(), which names the cause's class; here it is
        /// only the cause's message.
        /// </summary>
        public IOException(global::System.Exception cause) : base(cause?.Message, cause)
        {
        }
    }
}
