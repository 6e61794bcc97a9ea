// Stand-in for the Windows interop that CsWin32 generates (LPARAM); linked as source into the parts that lack it.
namespace Windows.Win32.Foundation
{
    internal readonly struct LPARAM
    {
        internal readonly nint Value;

        internal LPARAM(nint value) => Value = value;
    }
}
