// Stand-in for the ch.cyberduck .NET core library (Utils: Java collections to .NET ones).
using System.Collections.Generic;

namespace Ch.Cyberduck.Core
{
    public static class Utils
    {
        public static bool IsNotBlank(string value) => !string.IsNullOrWhiteSpace(value);

        public static List<T> ConvertFromJavaList<T>(java.util.Collection list)
        {
            var result = new List<T>();
            foreach (var item in list) result.Add((T)item);
            return result;
        }

        public static class OSVersion
        {
            public static bool IsVersion(Windows10 version) => System.OperatingSystem.IsWindowsVersionAtLeast(10, 0, (int)version);

            public enum Windows10
            {
                V1809 = 17763
            }
        }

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
