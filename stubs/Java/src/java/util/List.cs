// Stand-in for the Java runtime (java.util.List).
namespace java.util
{
    public interface List : Collection
    {
        object get(int index);

        void add(int index, object o);

        object set(int index, object o);

        int indexOf(object o);

        object remove(int index);
    }
}
