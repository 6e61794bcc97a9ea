// Stand-in for the Java runtime (java.util.concurrent.ExecutionException).
namespace java.util.concurrent
{
    public class ExecutionException : java.lang.Exception
    {
        public ExecutionException(string message, global::System.Exception cause) : base(message, cause)
        {
        }
    }
}
