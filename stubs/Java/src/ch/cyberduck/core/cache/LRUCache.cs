// Stand-in for the ch.cyberduck core library (LRUCache: a map that drops the least recently used entry past its size; a size below 1 means no limit).
using System.Collections.Generic;

namespace ch.cyberduck.core.cache
{
    public class LRUCache
    {
        private readonly long maximumSize;
        private readonly Dictionary<object, LinkedListNode<KeyValuePair<object, object>>> map = new Dictionary<object, LinkedListNode<KeyValuePair<object, object>>>();
        private readonly LinkedList<KeyValuePair<object, object>> order = new LinkedList<KeyValuePair<object, object>>();

        private LRUCache(long maximumSize)
        {
            this.maximumSize = maximumSize;
        }

        public static LRUCache build(long maximumSize) => new LRUCache(maximumSize);

        public bool contains(object key)
        {
            lock (map)
            {
                return map.ContainsKey(key);
            }
        }

        public object get(object key)
        {
            lock (map)
            {
                if (!map.TryGetValue(key, out var node))
                {
                    return null;
                }
                order.Remove(node);
                order.AddFirst(node);
                return node.Value.Value;
            }
        }

        public void put(object key, object value)
        {
            lock (map)
            {
                if (map.TryGetValue(key, out var old))
                {
                    order.Remove(old);
                }
                map[key] = order.AddFirst(new KeyValuePair<object, object>(key, value));
                if (maximumSize > 0 && map.Count > maximumSize)
                {
                    map.Remove(order.Last.Value.Key);
                    order.RemoveLast();
                }
            }
        }

        public void remove(object key)
        {
            lock (map)
            {
                if (map.Remove(key, out var node))
                {
                    order.Remove(node);
                }
            }
        }
    }
}
