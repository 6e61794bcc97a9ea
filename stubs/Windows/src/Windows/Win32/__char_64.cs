// Stand-in for the Windows interop that CsWin32 generates (a fixed 64-character inline buffer); linked as source into the parts that lack it.
namespace Windows.Win32
{
    internal unsafe struct __char_64
    {
        internal fixed char Value[64];

        public override readonly string ToString()
        {
            fixed (char* p = Value)
            {
                var span = new global::System.ReadOnlySpan<char>(p, 64);
                var length = global::System.MemoryExtensions.IndexOf(span, '\0');
                return (length < 0 ? span : span.Slice(0, length)).ToString();
            }
        }
    }
}
