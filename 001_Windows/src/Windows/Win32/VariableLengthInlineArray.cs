using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Windows.Win32
{
    /// <summary>
    /// Defines a sentinel inline array type that represents a variable number of instances of the type <typeparamref name="T"/>
    /// in memory. Each element except for the first is assumed to immediately follow the previous one.
    /// </summary>
    /// <typeparam name="T">The type of element.</typeparam>
    internal struct VariableLengthInlineArray<T> where T : unmanaged
    {
        /// <summary>
        /// Only the first element is declared; the rest follow it in memory, so this field must
        /// stay the last one in any struct that embeds it.
        /// </summary>
        internal T e0;

        /// <summary>
        /// Gets a reference to the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element.</param>
        /// <remarks>
        /// No bounds checking is performed, use of this indexer when the index is greater than the
        /// number of elements in the variable-length array instance is <b>undefined behavior</b>.
        /// </remarks>
        internal ref T this[int index]
        {
            // Unsafe.Add does no range check, so a negative or oversized index reads or writes
            // outside the native block.
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [global::System.Diagnostics.CodeAnalysis.UnscopedRef]
            get => ref Unsafe.Add(ref e0, index);
        }

        /// <summary>
        /// Creates a reference to a span of type <typeparamref name="T"/> with a specific
        /// length anchored at the start of the current instance.
        /// </summary>
        /// <param name="length">The length of the resulting span.</param>
        /// <returns>The resulting reference to the sequence of items.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [global::System.Diagnostics.CodeAnalysis.UnscopedRef]
        internal Span<T> AsSpan(int length)
        {
            // The span is anchored at e0 and trusts length, so length must not exceed the element
            // count in the native buffer.
            return MemoryMarshal.CreateSpan(ref e0, length);
        }
    }
}
