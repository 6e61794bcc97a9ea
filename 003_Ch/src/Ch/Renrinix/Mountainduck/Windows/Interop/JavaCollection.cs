using System;
using System.Collections;
using System.Collections.Generic;
namespace ch.renrinix.mountainduck.windows.Interop;

/// <summary>
/// ICollection adapter over a Java collection; with a null source reads give 0 or false and writes
/// do nothing.
/// </summary>
public class JavaCollection<T> : SourceBridge<java.util.Collection>, ICollection<T>
{
    public JavaCollection(java.util.Collection source) : base(source)
    {
    }

    /// <summary>
    /// Gets the number of elements contained in the <see cref="T:System.Collections.ICollection`1" />.
    /// </summary>
    /// <returns>The number of elements contained in the <see cref="T:System.Collections.ICollection`1" />.</returns>
    public int Count => Source?.size() ?? 0;

    /// <summary>
    /// Gets a value indicating whether the <see cref="T:System.Collections.ICollection`1" /> is read-only.
    /// </summary>
    /// <returns>true if the <see cref="T:System.Collections.ICollection`1" /> is read-only; otherwise, false.</returns>
    public bool IsReadOnly => false;

    /// <summary>
    /// Adds an item to the <see cref="T:System.Collections.ICollection`1" />.
    /// </summary>
    /// <param name="item">The object to add to the <see cref="T:System.Collections.ICollection`1" />.</param>
    /// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.ICollection`1" /> is read-only.</exception>
    public void Add(T item) => Source?.add(item);

    /// <summary>
    /// Removes all items from the <see cref="T:System.Collections.ICollection`1" />.
    /// </summary>
    /// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.ICollection`1" /> is read-only.</exception>
    public void Clear() => Source?.clear();

    /// <summary>
    /// Determines whether the <see cref="T:System.Collections.ICollection`1" /> contains a specific value.
    /// </summary>
    /// <param name="item">The object to locate in the <see cref="T:System.Collections.ICollection`1" />.</param>
    /// <returns>true if <paramref name="item" /> is found in the <see cref="T:System.Collections.ICollection`1" />; otherwise, false.</returns>
    public bool Contains(T item) => Source?.contains(item) ?? false;

    /// <summary>
    /// Copies the elements of the <see cref="T:System.Collections.ICollection`1" /> to an <see cref="T:System.Array" />, starting at a particular <see cref="T:System.Array" /> index.
    /// </summary>
    /// <param name="array">The one-dimensional <see cref="T:System.Array" /> that is the destination of the elements copied from <see cref="T:System.Collections.ICollection`1" />. The <see cref="T:System.Array" /> must have zero-based indexing.</param>
    /// <param name="arrayIndex">The zero-based index in <paramref name="array" /> at which copying begins.</param>
    public void CopyTo(T[] array, int arrayIndex)
    {
        // No bounds check on the array; copying stops with an exception on the first slot past its
        // end.
        foreach (var item in this)
        {
            array[arrayIndex++] = item;
        }
    }

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.</returns>
    public IEnumerator<T> GetEnumerator()
    {
        // Each call starts a fresh Java iterator, so changing the source while enumerating follows
        // Java rules and may throw.
        var iterator = Source?.iterator();
        while (iterator?.hasNext() ?? false)
        {
            // Casts each element to T; an element of another type throws InvalidCastException
            // here.
            yield return (T)(iterator?.next() ?? default(T));
        }
    }

    /// <summary>
    /// Removes the first occurrence of a specific object from the <see cref="T:System.Collections.ICollection`1" />.
    /// </summary>
    /// <param name="item">The object to remove from the <see cref="T:System.Collections.ICollection`1" />.</param>
    /// <returns>true if <paramref name="item" /> was successfully removed from the <see cref="T:System.Collections.ICollection`1" />; otherwise, false. This method also returns false if <paramref name="item" /> is not found in the original <see cref="T:System.Collections.ICollection`1" />.</returns>
    /// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.ICollection`1" /> is read-only.</exception>
    public bool Remove(T item) => Source?.remove(item) ?? false;

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
