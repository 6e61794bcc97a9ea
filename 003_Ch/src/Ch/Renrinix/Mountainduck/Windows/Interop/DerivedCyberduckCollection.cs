using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
namespace ch.renrinix.mountainduck.windows.Interop;

/// <summary>
/// Read-only projection of a source sequence into view models, with optional filtering and
/// ordering. Each source item maps to one cached target, so the same view model is reused across
/// enumerations.
/// </summary>
public class
    DerivedCyberduckCollection<TSource, TTarget> : SourceBridge<IEnumerable<TSource>>,
        IReadOnlyCollection<TTarget>, INotifyCollectionChanged
{
    public DerivedCyberduckCollection(IEnumerable<TSource> source, Func<TSource, TTarget> factory,
        Func<TSource, string> sort = null)
        : base(source)
    {
        Sort = sort;
        Factory = factory;

        if (Source is INotifyCollectionChanged notifyCollectionChanged)
        {
            (observed = notifyCollectionChanged).CollectionChanged += Source_CollectionChanged;
        }
    }

    private INotifyCollectionChanged observed;

    public Predicate<TSource> Filter { get; set; }

    public Func<TSource, string> Sort { get; set; }

    /// <summary>
    /// Counts through the filter on every call, so this walks the whole source each time.
    /// </summary>
    public int Count => Source?.Where(x => Filter?.Invoke(x) ?? true).Count() ?? 0;

    protected Func<TSource, TTarget> Factory { get; }

    protected Dictionary<TSource, TTarget> Map { get; } = new();

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    /// <summary>
    /// Returns the factory instance of an item from the source collection.  If not found previously the factory is invoked.
    /// </summary>
    /// <param name="item">The source item to lookup in the collection</param>
    /// <returns>The factory instance of the source item or null if the item doesn't exist</returns>
    public TTarget Find(TSource item)
    {
        if (Source == null)
        {
            return default;
        }

        // A null filter lets every item through; only an explicit false rejects.
        if (Filter?.Invoke(item) == false)
        {
            return default;
        }

        // Creates and caches the target on first lookup even if the item is not in Source.
        if (!Map.TryGetValue(item, out var target))
        {
            Map[item] = target = Factory(item);
        }

        return target;
    }

    /// <summary>
    /// Finds the first item matching the predicate in the collection.  If not found previously the factory is invoked
    /// </summary>
    /// <param name="predicate">The method to test each element for a condition</param>
    /// <returns>The factory instance of the source item or null if the item doesn't exist</returns>
    public TTarget Find(Predicate<TSource> predicate)
    {
        if (Source == null)
        {
            return default;
        }


        // Matches are taken in source order, not in Sort order.
        foreach (var source in Source)
        {
            if ((Filter?.Invoke(source) ?? true) && predicate(source))
            {
                return !Map.ContainsKey(source) ? Map[source] = Factory(source) : Map[source];
            }
        }

        return default;
    }

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>An enumerator that can be used to iterate through the collection.</returns>
    public IEnumerator<TTarget> GetEnumerator()
    {
        if (Source == null)
        {
            yield break;
        }

        var items = Source.Where(x => Filter?.Invoke(x) ?? true);
        if (Sort != null)
        {
            items = items.OrderBy(Sort);
        }

        // Cache entries for items missing from this pass are dropped only once enumeration
        // finishes; stopping early keeps them all.
        var removedItems = new List<TSource>(Map.Keys);
        foreach (var source in items)
        {
            if (!Map.TryGetValue(source, out var target))
            {
                Map[source] = target = Factory(source);
            }

            // Source items hidden by the filter are also dropped from the cache here, so they get
            // a new target when shown again.
            removedItems.Remove(source);
            yield return target;
        }

        foreach (var item in removedItems)
        {
            Map.Remove(item);
        }
    }

    public void Reset() => CollectionChanged?.Invoke(this,
        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

    /// <summary>
    /// Returns the factory instance of an item from the source collection.
    /// </summary>
    /// <param name="item">The source item to lookup in the collection</param>
    /// <returns>The factory instance of the source item or null if the item doesn't exist</returns>
    public TTarget TryFind(TSource item)
    {
        if (Source == null)
        {
            return default;
        }

        if (Filter?.Invoke(item) == false)
        {
            return default;
        }

        // Unlike Find, never creates a target, so it returns default for an item not enumerated or
        // found yet.
        Map.TryGetValue(item, out var target);

        return target;
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    protected override void OnSourceChanged(IEnumerable<TSource> value)
    {
        // The change handler moves from the replaced source to the new one.
        if (observed != null)
        {
            observed.CollectionChanged -= Source_CollectionChanged;
        }

        if ((observed = value as INotifyCollectionChanged) != null)
        {
            observed.CollectionChanged += Source_CollectionChanged;
        }

        Reset();
    }

    private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Every action ends in a Reset, since the filtered and sorted indexes do not match the
        // source indexes.
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                foreach (TSource newItem in e.NewItems)
                {
                    if (!Map.ContainsKey(newItem))
                    {
                        Map[newItem] = Factory(newItem);
                    }
                }

                CollectionChanged?.Invoke(this,
                    new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                break;
            case NotifyCollectionChangedAction.Remove:
                foreach (TSource oldItem in e.OldItems)
                {
                    if (Map.TryGetValue(oldItem, out _))
                    {
                        Map.Remove(oldItem);
                    }
                }

                CollectionChanged?.Invoke(this,
                    new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                break;
            default:
                CollectionChanged?.Invoke(this,
                    new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                break;
        }
    }
}
