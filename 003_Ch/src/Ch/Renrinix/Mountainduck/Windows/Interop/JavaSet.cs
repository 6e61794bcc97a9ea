using System;
using System.Collections;
using System.Collections.Generic;
namespace ch.renrinix.mountainduck.windows.Interop;

/// <summary>
/// ICollection adapter over a Java set; a null source reads as empty and writes do nothing.
/// </summary>
public class JavaSet<TKey> : SourceBridge<java.util.Set>, ICollection<TKey>
{
    public JavaSet(java.util.Set source) : base(source)
    {
    }

    public int Count => Source?.size() ?? 0;

    public bool IsReadOnly => false;

    /// <summary>
    /// Adds an item to the <see cref="T:System.Collections.Generic.ICollection`1" />.
    /// </summary>
    /// <param name="item">The object to add to the <see cref="T:System.Collections.Generic.ICollection`1" />.</param>
    /// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.ICollection`1" /> is read-only.</exception>
    public void Add(TKey item) => Source?.add(item);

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
    public bool Contains(TKey item) => Source?.contains(item) ?? false;

    /// <summary>
    /// Copies the elements of the <see cref="T:System.Collections.Generic.ICollection`1" /> to an <see cref="T:System.Array" />, starting at a particular <see cref="T:System.Array" /> index.
    /// </summary>
    /// <param name="array">The one-dimensional <see cref="T:System.Array" /> that is the destination of the elements copied from <see cref="T:System.Collections.Generic.ICollection`1" />. The <see cref="T:System.Array" /> must have zero-based indexing.</param>
    /// <param name="arrayIndex">The zero-based index in <paramref name="array" /> at which copying begins.</param>
    public void CopyTo(TKey[] array, int arrayIndex)
    {
        // No bounds check on the array; the copy throws once it runs past the end.
        foreach (var item in this)
        {
            array[arrayIndex++] = item;
        }
    }

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.</returns>
    public IEnumerator<TKey> GetEnumerator()
    {
        // A fresh Java iterator per enumeration; changing the set while iterating may throw from
        // the Java side.
        var iterator = Source?.iterator();
        while (iterator?.hasNext() ?? false)
        {
            yield return (TKey)(iterator.next() ?? default(TKey));
        }
    }

    /// <summary>
    /// Removes the first occurrence of a specific object from the <see cref="T:System.Collections.Generic.ICollection`1" />.
    /// </summary>
    /// <param name="item">The object to remove from the <see cref="T:System.Collections.Generic.ICollection`1" />.</param>
    /// <returns>true if <paramref name="item" /> was successfully removed from the <see cref="T:System.Collections.Generic.ICollection`1" />; otherwise, false. This method also returns false if <paramref name="item" /> is not found in the original <see cref="T:System.Collections.Generic.ICollection`1" />.</returns>
    /// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.ICollection`1" /> is read-only.</exception>
    public bool Remove(TKey item) => Source?.remove(item) ?? false;

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// Static helper to iterate a Java set without a wrapper; a null set yields nothing.
    /// </summary>
    public static IEnumerable<TKey> Select(java.util.Set set)
    {
        var iterator = set?.iterator();
        while (iterator?.hasNext() ?? false)
        {
            yield return (TKey)(iterator?.next() ?? null);
        }
    }
}
