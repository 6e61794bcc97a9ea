// Stand-in for the Java runtime (java.util.Arrays).
namespace java.util
{
    public static class Arrays
    {
        /// <summary>
        /// Returns a growable copy, not Java's fixed-size view of the array.
        /// </summary>
        public static List asList(params object[] items)
        {
            var list = new ArrayList();
            foreach (var o in items)
            {
                list.add(o);
            }
            return list;
        }
    }
}
