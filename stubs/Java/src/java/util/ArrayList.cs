// Stand-in for the Java runtime (java.util.ArrayList).
namespace java.util
{
    public class ArrayList : AbstractCollection, List
    {
        public ArrayList() : base(new System.Collections.Generic.List<object>())
        {
        }

        public object get(int index) => ((System.Collections.Generic.List<object>)store)[index];
    }
}
