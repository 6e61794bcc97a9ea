// Stand-in for the Java runtime (java.util.Iterator).
namespace java.util
{
    public interface Iterator
    {
        bool hasNext();

        object next();

        void remove();
    }
}
