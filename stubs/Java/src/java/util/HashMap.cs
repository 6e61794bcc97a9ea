// Stand-in for the Java runtime (java.util.HashMap).
using System.Collections.Generic;
using System.Linq;

namespace java.util
{
    public class HashMap : Map
    {
        private readonly Dictionary<object, object> map = new Dictionary<object, object>();

        public int size() => map.Count;

        public bool isEmpty() => map.Count == 0;

        public object get(object key) => key != null && map.TryGetValue(key, out var v) ? v : null;

        public object put(object key, object value)
        {
            var previous = get(key);
            // A null key makes the dictionary throw ArgumentNullException, while Java's HashMap
            // stores it.
            map[key] = value;
            return previous;
        }

        public bool containsKey(object key) => key != null && map.ContainsKey(key);

        public object remove(object key)
        {
            return key != null && map.Remove(key, out var v) ? v : null;
        }

        public bool remove(object key, object value)
        {
            if (key == null || !map.TryGetValue(key, out var v) || !Equals(v, value))
            {
                return false;
            }
            return map.Remove(key);
        }

        public void clear() => map.Clear();

        /// <summary>
        /// keySet, values and entrySet return copies, not Java's live views, so changing them
        /// leaves the map as it was.
        /// </summary>
        public Set keySet()
        {
            var set = new HashSet();
            foreach (var k in map.Keys)
            {
                set.add(k);
            }
            return set;
        }

        public Collection values()
        {
            var list = new ArrayList();
            foreach (var v in map.Values)
            {
                list.add(v);
            }
            return list;
        }

        public Set entrySet()
        {
            var set = new HashSet();
            foreach (var e in map.ToList())
            {
                set.add(new SimpleEntry(e.Key, e.Value));
            }
            return set;
        }

        /// <summary>
        /// Entries compare by reference, not by key and value as in Java.
        /// </summary>
        internal sealed class SimpleEntry : Map.Entry
        {
            private readonly object key;
            private readonly object value;

            public SimpleEntry(object key, object value)
            {
                this.key = key;
                this.value = value;
            }

            public object getKey() => key;

            public object getValue() => value;
        }
    }
}
