// Stand-in for the Java runtime (java.util.List).
namespace java.util
{
    public interface List : Collection
    {
        object get(int index);
    }
}
