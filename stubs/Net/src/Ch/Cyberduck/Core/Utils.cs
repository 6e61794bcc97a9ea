// Stand-in for the ch.cyberduck .NET core library (Utils: Java collections to .NET ones).
using System.Collections.Generic;

namespace Ch.Cyberduck.Core
{
    public static class Utils
    {
        public static Dictionary<K, V> ConvertFromJavaMap<K, V>(this java.util.Map map)
        {
            var result = new Dictionary<K, V>();
            for (var i = map.entrySet().iterator(); i.hasNext();)
            {
                var entry = (java.util.Map.Entry)i.next();
                result[(K)entry.getKey()] = (V)entry.getValue();
            }
            return result;
        }
    }
}
