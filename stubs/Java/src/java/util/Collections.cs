// Stand-in for the Java runtime (java.util.Collections).
namespace java.util
{
    public static class Collections
    {
        /// <summary>
        /// Unlike Java's, these collections are mutable, EMPTY_SET included.
        /// </summary>
        public static readonly Set EMPTY_SET = new HashSet();

        public static Set emptySet() => new HashSet();

        public static Set singleton(object o)
        {
            var set = new HashSet();
            set.add(o);
            return set;
        }

        public static Map singletonMap(object key, object value)
        {
            var map = new HashMap();
            map.put(key, value);
            return map;
        }
    }
}
