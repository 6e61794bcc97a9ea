// Stand-in for the Java runtime (java.lang.InterruptedException).
namespace java.lang
{
    public class InterruptedException : Exception
    {
        public InterruptedException(string message) : base(message)
        {
        }
    }
}
