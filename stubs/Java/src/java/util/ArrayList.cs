// Stand-in for the Java runtime (java.util.ArrayList).
namespace java.util
{
    public class ArrayList : AbstractCollection, List
    {
        public ArrayList() : base(new System.Collections.Generic.List<object>())
        {
        }

        /// <summary>
        /// A bad index throws .NET's ArgumentOutOfRangeException, not Java's
        /// IndexOutOfBoundsException.
        /// </summary>
        public object get(int index) => ((System.Collections.Generic.List<object>)store)[index];

        public virtual void add(int index, object o) => ((System.Collections.Generic.List<object>)store).Insert(index, o);

        public virtual object set(int index, object o)
        {
            var list = (System.Collections.Generic.List<object>)store;
            var previous = list[index];
            list[index] = o;
            return previous;
        }

        public int indexOf(object o) => ((System.Collections.Generic.List<object>)store).IndexOf(o);

        public virtual object remove(int index)
        {
            var list = (System.Collections.Generic.List<object>)store;
            var previous = list[index];
            list.RemoveAt(index);
            return previous;
        }
    }
}
