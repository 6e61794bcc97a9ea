using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using ch.cyberduck.core;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using Collection = ch.cyberduck.core.Collection;

namespace ch.renrinix.mountainduck.windows.Interop;

/// <summary>
/// Exposes a Cyberduck Collection as an IList and forwards its listener callbacks as WPF change
/// events. Every member tolerates a null source: reads give 0, false, -1 or default and writes do
/// nothing.
/// </summary>
public class CyberduckCollection<TCollection, T> : SourceBridge<TCollection>, IList<T>,
    CollectionListener, INotifyCollectionChanged, INotifyPropertyChanged
    where TCollection : Collection
{
    /// <summary>
    /// The listener is registered on the source passed here and moves to each replacing source.
    /// </summary>
    public CyberduckCollection(TCollection source) : base(source) => (listened = Source)?.addListener(this);

    private TCollection listened;

    /// <summary>
    /// Gets a value indicating whether the <see cref="T:System.Collections.IList" /> has a fixed size.
    /// </summary>
    /// <returns>true if the <see cref="T:System.Collections.IList" /> has a fixed size; otherwise, false.</returns>
    public bool IsFixedSize => false;

    /// <summary>
    /// Gets a value indicating whether the <see cref="T:System.Collections.IList" /> is read-only.
    /// </summary>
    /// <returns>true if the <see cref="T:System.Collections.IList" /> is read-only; otherwise, false.</returns>
    public bool IsReadOnly => false;

    /// <summary>
    /// Gets a value indicating whether access to the <see cref="T:System.Collections.ICollection" /> is synchronized (thread safe).
    /// </summary>
    /// <returns>true if access to the <see cref="T:System.Collections.ICollection" /> is synchronized (thread safe); otherwise, false.</returns>
    public bool IsSynchronized => false;

    /// <summary>
    /// Gets an object that can be used to synchronize access to the <see cref="T:System.Collections.ICollection" />.
    /// </summary>
    /// <returns>An object that can be used to synchronize access to the <see cref="T:System.Collections.ICollection" />.</returns>
    public object SyncRoot => this;

    /// <summary>
    /// Occurs when the collection changes.
    /// </summary>
    public event NotifyCollectionChangedEventHandler CollectionChanged;

    /// <summary>
    /// Notifies listeners of dynamic changes, such as when item properties are changed.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    public T this[int index]
    {
        // Java lists throw on an index outside 0..size-1; this does not check bounds first.
        get => (T)(Source?.get(index) ?? default(T));
        set => Source?.set(index, value);
    }

    /// <summary>
    /// Gets the number of elements contained in the <see cref="T:System.Collections.ICollection" />.
    /// </summary>
    /// <returns>The number of elements contained in the <see cref="T:System.Collections.ICollection" />.</returns>
    public int Count => Source?.size() ?? 0;

    public void Add(T value) => Source?.add(value);

    public void Clear() => Source?.clear();

    /// <summary>
    /// Item events are raised on the thread that calls the listener.
    /// </summary>
    public void collectionItemAdded(object obj) => CollectionChanged?.Invoke(this,
        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, obj));

    /// <summary>
    /// The sender is the changed item, not this collection, and the empty property name means all
    /// its properties may have changed.
    /// </summary>
    public void collectionItemChanged(object obj) => PropertyChanged?.Invoke(obj,
        new PropertyChangedEventArgs(string.Empty));

    public void collectionItemRemoved(object obj) => CollectionChanged?.Invoke(this,
        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, obj));

    public void collectionLoaded() =>
        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

    public bool Contains(T value) => Source?.contains(value) ?? false;

    /// <summary>
    /// No bounds check; a short array makes this throw partway through, after earlier slots are
    /// already written.
    /// </summary>
    public void CopyTo(T[] array, int index)
    {
        foreach (var item in this)
        {
            array[index++] = item;
        }
    }

    public IEnumerator<T> GetEnumerator()
    {
        var iterator = Source?.iterator();
        while (iterator?.hasNext() ?? false)
        {
            yield return (T)(iterator?.next() ?? default(T));
        }
    }

    public int IndexOf(T value) => Source?.indexOf(value) ?? -1;

    public void Insert(int index, T value) => Source?.add(index, value);

    public bool Remove(T value) => Source?.remove(value) ?? false;

    public void RemoveAt(int index) => Source?.remove(index);

    /// <summary>
    /// Unlike the item callbacks, a reset is raised through the dispatcher.
    /// </summary>
    public void Reset() => App.GetInstance<IDispatch>().Invoke(CollectionChanged,
        this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// Replacing the source moves the listener to it and always raises a full reset.
    /// </summary>
    protected override void OnSourceChanged(TCollection value)
    {
        listened?.removeListener(this);
        (listened = value)?.addListener(this);
        Reset();
    }
}
