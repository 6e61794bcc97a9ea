// Stand-in for the Java runtime (java.lang.Iterable).
namespace java.lang
{
    public interface Iterable : global::System.Collections.IEnumerable
    {
        java.util.Iterator iterator();
    }
}
