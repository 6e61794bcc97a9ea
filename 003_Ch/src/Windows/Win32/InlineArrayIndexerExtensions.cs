/*
 * Trims a character span at its first null character, or leaves it whole when the span has none.
 */
namespace Windows.Win32;
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.2.138-beta+f3247a3e2a")]
internal static class InlineArrayIndexerExtensions
{
    internal static unsafe global::System.ReadOnlySpan<char> SliceAtNull(this global::System.ReadOnlySpan<char> @this)
    {
        int length = global::System.MemoryExtensions.IndexOf<char>(@this, '\0');
        // For "ab\0c" IndexOf returns 2, so "ab" is kept; -1 means no null.
        if (length >= 0)
        {
            return (@this).Slice(0, length);
        }

        return @this;
    }
}
