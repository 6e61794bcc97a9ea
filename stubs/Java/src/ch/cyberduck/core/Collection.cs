// Stand-in for the ch.cyberduck core library (a list that tells its listeners of every change).
using System.Collections.Generic;
using System.Linq;

namespace ch.cyberduck.core
{
    public class Collection : java.util.ArrayList
    {
        private readonly List<CollectionListener> listeners = new List<CollectionListener>();

        public void addListener(CollectionListener listener) => listeners.Add(listener);

        public void removeListener(CollectionListener listener) => listeners.Remove(listener);

        public override bool add(object o)
        {
            base.add(o);
            collectionItemAdded(o);
            return true;
        }

        public override void add(int index, object o)
        {
            base.add(index, o);
            collectionItemAdded(o);
        }

        public override object set(int index, object o)
        {
            var previous = base.set(index, o);
            collectionItemChanged(o);
            return previous;
        }

        public override bool remove(object o)
        {
            if (!base.remove(o))
            {
                return false;
            }
            collectionItemRemoved(o);
            return true;
        }

        public override object remove(int index)
        {
            var previous = base.remove(index);
            collectionItemRemoved(previous);
            return previous;
        }

        public override void clear()
        {
            foreach (var item in store.ToArray())
            {
                remove(item);
            }
        }

        /// <summary>
        /// Only tells the listeners; the library's Collection also marks itself loaded here for
        /// isLoaded, a flag this stub lacks.
        /// </summary>
        public virtual void collectionLoaded()
        {
            foreach (var listener in listeners.ToArray())
            {
                listener.collectionLoaded();
            }
        }

        public virtual void collectionItemAdded(object item)
        {
            foreach (var listener in listeners.ToArray())
            {
                listener.collectionItemAdded(item);
            }
        }

        public virtual void collectionItemRemoved(object item)
        {
            foreach (var listener in listeners.ToArray())
            {
                listener.collectionItemRemoved(item);
            }
        }

        public virtual void collectionItemChanged(object item)
        {
            foreach (var listener in listeners.ToArray())
            {
                listener.collectionItemChanged(item);
            }
        }
    }
}
