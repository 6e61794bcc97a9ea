/*
 * Copies any sequence, in enumeration order, into a new untyped Java ArrayList; an empty sequence
 * yields an empty list.
 */
using System.Collections.Generic;

namespace ch.renrinix.mountainduck.windows.Extensions
{
    public static class CollectionExtensions
    {
        public static java.util.List ConvertToJavaList<T>(this IEnumerable<T> items)
        {
            var list = new java.util.ArrayList();
            foreach (var item in items)
            {
                list.add(item);
            }
            return list;
        }
    }
}
