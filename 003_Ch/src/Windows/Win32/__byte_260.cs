/*
 * Holds 260 bytes inline and copies them to and from spans.
 */
namespace Windows.Win32;
internal unsafe struct __byte_260
{
    private const int SpanLength = 260;

    internal fixed byte Value[260];

    internal readonly int Length => SpanLength;

    /// <summary>
    /// A length above 260 makes Slice throw, and a target shorter than length makes CopyTo throw.
    /// </summary>
    internal readonly void CopyTo(global::System.Span<byte> target, int length = SpanLength)
    {
        fixed (byte* p = Value)
        {
            global::System.ReadOnlySpan<byte> span = new global::System.ReadOnlySpan<byte>(p, SpanLength);
            span = span.Slice(0, length);
            span.CopyTo(target);
        }
    }

    internal readonly byte[] ToArray(int length = SpanLength)
    {
        fixed (byte* p = Value)
        {
            global::System.ReadOnlySpan<byte> span = new global::System.ReadOnlySpan<byte>(p, SpanLength);
            span = span.Slice(0, length);
            return span.ToArray();
        }
    }

    /// <summary>
    /// Compares all 260 bytes, so only a 260-byte value with the same contents can be equal.
    /// </summary>
    internal readonly bool Equals(global::System.ReadOnlySpan<byte> value)
    {
        fixed (byte* p = Value)
        {
            return global::System.MemoryExtensions.SequenceEqual<byte>(new global::System.ReadOnlySpan<byte>(p, SpanLength), value);
        }
    }

    public static implicit operator __byte_260(global::System.ReadOnlySpan<byte> value)
    {
        // SkipInit leaves the buffer unset, so the tail past the copied bytes is cleared: a 5-byte
        // value fills bytes 0 to 4 and zeroes 5 to 259, and a value longer than 260 bytes throws.
        global::System.Runtime.CompilerServices.Unsafe.SkipInit(out __byte_260 result);
        global::System.Span<byte> target = new global::System.Span<byte>(result.Value, SpanLength);
        value.CopyTo(target);
        int copied = value.Length;
        target.Slice(copied, SpanLength - copied).Clear();
        return result;
    }
}
