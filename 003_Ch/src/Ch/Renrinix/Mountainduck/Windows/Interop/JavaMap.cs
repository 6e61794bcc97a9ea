using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace ch.renrinix.mountainduck.windows.Interop;

/// <summary>
/// IDictionary adapter over a Java map. Keys and Values are live views that follow the source when
/// it is replaced.
/// </summary>
public class JavaMap<TKey, TValue> : SourceBridge<java.util.Map>, IDictionary<TKey, TValue>
{
    public JavaMap(java.util.Map source) : base(source)
    {
        // The key and value views are taken from the constructor argument, so a null map gives
        // empty views.
        Keys = new JavaSet<TKey>(source?.keySet());
        Values = new JavaCollection<TValue>(source?.values());
    }

    public TValue this[TKey key]
    {
        // A missing key returns default instead of throwing KeyNotFoundException, and cannot be
        // told apart from a stored null.
        get => (TValue)(Source?.get(key) ?? default(TValue));
        set => Source?.put(key, value);
    }

    /// <summary>
    /// Gets the number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1" />.
    /// </summary>
    /// <returns>The number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1" />.</returns>
    public int Count => Source?.size() ?? 0;

    /// <summary>
    /// Gets a value indicating whether the <see cref="T:System.Collections.Generic.IDictionary`2" /> is read-only.
    /// </summary>
    /// <returns>true if the <see cref="T:System.Collections.Generic.IDictionary`2" /> is read-only; otherwise, false.</returns>
    public bool IsReadOnly => false;

    public JavaSet<TKey> Keys { get; }

    public JavaCollection<TValue> Values { get; }

    ICollection<TKey> IDictionary<TKey, TValue>.Keys => Keys;

    ICollection<TValue> IDictionary<TKey, TValue>.Values => Values;

    /// <summary>
    /// Adds an item to the <see cref="T:System.Collections.Generic.ICollection`1" />.
    /// </summary>
    /// <param name="item">The object to add to the <see cref="T:System.Collections.Generic.ICollection`1" />.</param>
    /// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.ICollection`1" /> is read-only.</exception>
    public void Add(KeyValuePair<TKey, TValue> item) => Source?.put(item.Key, item.Value);

    /// <summary>
    /// Adds an element with the provided key and value to the <see cref="T:System.Collections.Generic.IDictionary`2" />.
    /// </summary>
    /// <param name="key">The object to use as the key of the element to add.</param>
    /// <param name="value">The object to use as the value of the element to add.</param>
    /// <exception cref="T:System.ArgumentNullException">
    ///   <paramref name="key" /> is null.</exception>
    /// <exception cref="T:System.ArgumentException">An element with the same key already exists in the <see cref="T:System.Collections.Generic.IDictionary`2" />.</exception>
    /// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.IDictionary`2" /> is read-only.</exception>
    public void Add(TKey key, TValue value) => Source?.put(key, value);

    /// <summary>
    /// Removes all items from the <see cref="T:System.Collections.Generic.ICollection`1" />.
    /// </summary>
    /// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.ICollection`1" /> is read-only.</exception>
    public void Clear() => Source?.clear();

    /// <summary>
    /// Determines whether the <see cref="T:System.Collections.Generic.ICollection`1" /> contains a specific value.
    /// </summary>
    /// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.ICollection`1" />.</param>
    /// <returns>true if <paramref name="item" /> is found in the <see cref="T:System.Collections.Generic.ICollection`1" />; otherwise, false.</returns>
    public bool Contains(KeyValuePair<TKey, TValue> item) =>
        (Source?.containsKey(item.Key) ?? false) && Equals(Source.get(item.Key), item.Value);

    /// <summary>
    /// Determines whether the <see cref="T:System.Collections.Generic.IDictionary`2" /> contains an element with the specified key.
    /// </summary>
    /// <param name="key">The key to locate in the <see cref="T:System.Collections.Generic.IDictionary`2" />.</param>
    /// <returns>true if the <see cref="T:System.Collections.Generic.IDictionary`2" /> contains an element with the key; otherwise, false.</returns>
    /// <exception cref="T:System.ArgumentNullException">
    ///   <paramref name="key" /> is null.</exception>
    public bool ContainsKey(TKey key) => Source?.containsKey(key) ?? false;

    /// <summary>
    /// Copies the elements of the <see cref="T:System.Collections.Generic.ICollection`1" /> to an <see cref="T:System.Array" />, starting at a particular <see cref="T:System.Array" /> index.
    /// </summary>
    /// <param name="array">The one-dimensional <see cref="T:System.Array" /> that is the destination of the elements copied from <see cref="T:System.Collections.Generic.ICollection`1" />. The <see cref="T:System.Array" /> must have zero-based indexing.</param>
    /// <param name="arrayIndex">The zero-based index in <paramref name="array" /> at which copying begins.</param>
    public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
    {
        // No bounds check on the array; a short array throws partway through.
        foreach (var item in this)
        {
            array[arrayIndex++] = item;
        }
    }

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.</returns>
    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
    {
        var iterator = Source?.entrySet()?.iterator();
        while (iterator?.hasNext() ?? false)
        {
            // Entries are read through Map.Entry; a null key or value becomes default for its
            // type.
            var item = iterator?.next() as java.util.Map.Entry;
            yield return new KeyValuePair<TKey, TValue>((TKey)(item?.getKey() ?? default(TKey)),
                (TValue)(item?.getValue() ?? default(TValue)));
        }
    }

    /// <summary>
    /// Removes the specified.
    /// </summary>
    public bool Remove(TKey key, TValue value) => Source?.remove(key, value) ?? false;

    /// <summary>
    /// Removes the element with the specified key from the <see cref="T:System.Collections.Generic.IDictionary`2" />.
    /// </summary>
    /// <param name="key">The key of the element to remove.</param>
    /// <returns>true if the element is successfully removed; otherwise, false.  This method also returns false if <paramref name="key" /> was not found in the <see cref="T:System.Collections.Generic.IDictionary`2" />.</returns>
    /// <exception cref="T:System.ArgumentNullException">
    ///   <paramref name="key" /> is null.</exception>
    /// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.IDictionary`2" /> is read-only.</exception>
    public bool Remove(TKey key)
    {
        // Java's remove answers the old value, which is null for a key mapped to null as well.
        var found = ContainsKey(key);
        Source?.remove(key);
        return found;
    }

    /// <summary>
    /// Removes the first occurrence of a specific object from the <see cref="T:System.Collections.Generic.ICollection`1" />.
    /// </summary>
    /// <param name="item">The object to remove from the <see cref="T:System.Collections.Generic.ICollection`1" />.</param>
    /// <returns>true if <paramref name="item" /> was successfully removed from the <see cref="T:System.Collections.Generic.ICollection`1" />; otherwise, false. This method also returns false if <paramref name="item" /> is not found in the original <see cref="T:System.Collections.Generic.ICollection`1" />.</returns>
    /// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.ICollection`1" /> is read-only.</exception>
    public bool Remove(KeyValuePair<TKey, TValue> item) => Source?.remove(item.Key, item.Value) ?? false;

    /// <summary>
    /// Gets the value associated with the specified key.
    /// </summary>
    /// <param name="key">The key whose value to get.</param>
    /// <param name="value">When this method returns, the value associated with the specified key, if the key is found; otherwise, the default value for the type of the <paramref name="value" /> parameter. This parameter is passed uninitialized.</param>
    /// <returns>true if the object that implements <see cref="T:System.Collections.Generic.IDictionary`2" /> contains an element with the specified key; otherwise, false.</returns>
    /// <exception cref="T:System.ArgumentNullException">
    ///   <paramref name="key" /> is null.</exception>
    public bool TryGetValue(TKey key, out TValue value)
    {
        // Two lookups instead of one; the value may change between them if the map is shared.
        value = default;
        if (!ContainsKey(key))
        {
            return false;
        }

        value = this[key];
        return true;
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// The key and value views are repointed to the new map's views to stay in step with it.
    /// </summary>
    protected override void OnSourceChanged(java.util.Map value)
    {
        Keys.Source = value?.keySet();
        Values.Source = value?.values();
    }

    /// <summary>
    /// Static helper to iterate a Java map's entries without making a wrapper; a null map yields
    /// nothing.
    /// </summary>
    public static IEnumerable<KeyValuePair<TKey, TValue>> Select(java.util.Map value)
    {
        var iterator = value?.entrySet()?.iterator();
        while (iterator?.hasNext() ?? false)
        {
            var entry = iterator?.next() as java.util.Map.Entry;
            yield return new KeyValuePair<TKey, TValue>((TKey)(entry?.getKey() ?? default(TKey)),
                (TValue)(entry?.getValue() ?? default(TValue)));
        }
    }
}
