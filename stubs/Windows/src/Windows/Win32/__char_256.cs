// Stand-in for the Windows interop that CsWin32 generates (a fixed 256-character inline buffer); linked as source into the parts that lack it.
namespace Windows.Win32
{
    internal unsafe struct __char_256
    {
        internal fixed char Value[256];

        public override readonly string ToString()
        {
            fixed (char* p = Value)
            {
                var span = new global::System.ReadOnlySpan<char>(p, 256);
                var length = global::System.MemoryExtensions.IndexOf(span, '\0');
                return (length < 0 ? span : span.Slice(0, length)).ToString();
            }
        }
    }
}
