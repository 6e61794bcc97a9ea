// Stand-in for the Java runtime (java.util.NoSuchElementException).
namespace java.util
{
    public class NoSuchElementException : java.lang.RuntimeException
    {
        public NoSuchElementException() : base("No more elements")
        {
        }
    }
}
