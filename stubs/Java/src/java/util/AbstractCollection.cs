// Stand-in for the Java runtime (java.util.AbstractCollection): a collection over a .NET store.
using System.Collections.Generic;
using System.Linq;

namespace java.util
{
    /// <summary>
    /// An iterator walks a snapshot, so changes during a walk throw no
    /// ConcurrentModificationException as Java's do.
    /// </summary>
    public abstract class AbstractCollection : Collection
    {
        protected readonly ICollection<object> store;

        protected AbstractCollection(ICollection<object> store)
        {
            this.store = store;
        }

        public int size() => store.Count;

        public bool isEmpty() => store.Count == 0;

        public bool contains(object o) => store.Contains(o);

        public virtual bool add(object o)
        {
            if (store is ISet<object> set)
            {
                return set.Add(o);
            }
            store.Add(o);
            return true;
        }

        public virtual bool remove(object o) => store.Remove(o);

        public bool addAll(Collection c)
        {
            bool changed = false;
            foreach (var o in c)
            {
                changed |= add(o);
            }
            return changed;
        }

        public virtual void clear() => store.Clear();

        public Iterator iterator() => new StoreIterator(store);

        public System.Collections.IEnumerator GetEnumerator() => store.ToList().GetEnumerator();

        public override string ToString() => "[" + string.Join(", ", store) + "]";

        private sealed class StoreIterator : Iterator
        {
            private readonly ICollection<object> store;
            private readonly List<object> items;
            private int index;

            public StoreIterator(ICollection<object> store)
            {
                this.store = store;
                items = store.ToList();
            }

            public bool hasNext() => index < items.Count;

            public object next()
            {
                if (index >= items.Count)
                {
                    throw new NoSuchElementException();
                }
                return items[index++];
            }

            public void remove()
            {
                // A second remove after one next() removes another equal element, where Java
                // throws IllegalStateException.
                if (index == 0)
                {
                    throw new java.lang.IllegalStateException("next() not called");
                }
                store.Remove(items[index - 1]);
            }
        }
    }
}
