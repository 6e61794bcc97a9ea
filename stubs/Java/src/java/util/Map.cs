// Stand-in for the Java runtime (java.util.Map).
namespace java.util
{
    public interface Map
    {
        int size();

        bool isEmpty();

        object get(object key);

        object put(object key, object value);

        bool containsKey(object key);

        object remove(object key);

        bool remove(object key, object value);

        void clear();

        Set keySet();

        Collection values();

        Set entrySet();

        public interface Entry
        {
            object getKey();

            object getValue();
        }
    }
}
