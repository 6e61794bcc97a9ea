// Stand-in for the Java runtime (java.util.EnumSet): a set of Java enum constants kept in ordinal order.
using System.Collections.Generic;

namespace java.util
{
    public class EnumSet : AbstractCollection, Set
    {
        private EnumSet() : base(new SortedSet<object>(Comparer<object>.Create((a, b) =>
            ((java.lang.Enum)a).ordinal().CompareTo(((java.lang.Enum)b).ordinal()))))
        {
        }

        public static EnumSet of(java.lang.Enum e, params java.lang.Enum[] rest)
        {
            var set = new EnumSet();
            set.add(e);
            foreach (var r in rest)
            {
                set.add(r);
            }
            return set;
        }
    }
}
