// Stand-in for the Java runtime (java.util.concurrent.Future).
namespace java.util.concurrent
{
    public interface Future
    {
        object get();

        bool isDone();
    }
}
