// Stand-in for the Windows interop that CsWin32 generates (BOOL); linked as source into the parts that lack it.
namespace Windows.Win32.Foundation
{
    internal readonly struct BOOL
    {
        internal readonly int Value;

        internal BOOL(int value) => Value = value;

        public static implicit operator bool(BOOL value) => value.Value != 0;

        public static implicit operator BOOL(bool value) => new BOOL(value ? 1 : 0);
    }
}
