// Stand-in for the Java runtime (java.util.HashSet).
namespace java.util
{
    public class HashSet : AbstractCollection, Set
    {
        public HashSet() : base(new System.Collections.Generic.HashSet<object>())
        {
        }

        public HashSet(Collection c) : this()
        {
            addAll(c);
        }
    }
}
