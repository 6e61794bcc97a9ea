// Stand-in for the Windows interop that CsWin32 generates (HWND); linked as source into the parts that lack it.
namespace Windows.Win32.Foundation
{
    internal readonly struct HWND
    {
        internal readonly nint Value;

        internal HWND(nint value) => Value = value;

        public static explicit operator HWND(nint value) => new HWND(value);
    }
}
