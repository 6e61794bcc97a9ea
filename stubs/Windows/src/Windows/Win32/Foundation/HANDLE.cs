// Stand-in for the Windows interop that CsWin32 generates (HANDLE); linked as source into the parts that lack it.
namespace Windows.Win32.Foundation
{
    internal readonly struct HANDLE
    {
        internal readonly nint Value;

        internal HANDLE(nint value) => Value = value;

        public static implicit operator nint(HANDLE value) => value.Value;

        public static explicit operator HANDLE(nint value) => new HANDLE(value);
    }
}
