/*
 * Exposes a host's label set as an observable collection of unique strings that the UI can edit.
 * The private LabelSet mirrors a Java Set. Assigning Source copies the set's items and signals a
 * reset. Adds, removes and clears go to the Java set first, and they change the local list and
 * notify only when the set accepted the change. Available comes from a preference read once at
 * construction.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.windows.Interop;
using java.util;
using Iterator = java.util.Iterator;

namespace ch.renrinix.mountainduck.windows.ViewModels.BookmarkViewModels
{
    public class LabelsViewModel
    {
        public LabelsViewModel(BackedHostBridge host, Preferences preferences)
        {
            Available = preferences.getBoolean("bookmark.labels.configurable");

            // Assigning Source fills the collection from the host's labels; before that the
            // collection is empty.
            labels.Source = host.Labels;
        }

        public bool Available { get; }

        public ICollection<string> Labels => labels;

        private readonly LabelSet labels = new LabelSet();

        /// <summary>
        /// Each label is its own key. These edit overrides assume Source is not null.
        /// </summary>
        private class LabelSet : KeyedCollection<string, string>, INotifyCollectionChanged
        {
            private Set source;

            public Set Source
            {
                get { return source; }
                set
                {
                    source = value;
                    OnSourceChanged();
                }
            }

            public event NotifyCollectionChangedEventHandler CollectionChanged;

            protected override void ClearItems()
            {
                // Clears the backing Java set as well as the local list, so removing every label
                // from the UI empties the host's labels.
                source.clear();

                base.ClearItems();
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            protected override string GetKeyForItem(string item)
            {
                return item;
            }

            protected override void InsertItem(int index, string item)
            {
                // A label that is already in the set makes add return false, so a duplicate is
                // skipped without touching the list or raising an event.
                if (source.add(item))
                {
                    base.InsertItem(index, item);
                    CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
                }
            }

            protected override void RemoveItem(int index)
            {
                // The item is read before removal so the Remove notification can carry both the
                // item and its old index.
                var item = this[index];

                if (source.remove(item))
                {
                    base.RemoveItem(index);
                    CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
                }
            }

            private void OnSourceChanged()
            {
                // Calls the base methods directly so that loading from a new source does not write
                // back into that same source through the overrides.
                base.ClearItems();

                if (source != null)
                {
                    var items = source.iterator();

                    while (items.hasNext())
                    {
                        string item = (string)items.next();
                        // Appends in the set's iteration order.
                        base.InsertItem(Count, item);
                    }
                }

                // A single Reset covers the whole reload, instead of one Add per item.
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
    }
}
