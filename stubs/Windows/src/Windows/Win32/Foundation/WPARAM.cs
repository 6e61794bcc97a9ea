// Stand-in for the Windows interop that CsWin32 generates (WPARAM); linked as source into the parts that lack it.
namespace Windows.Win32.Foundation
{
    internal readonly struct WPARAM
    {
        internal readonly nuint Value;

        internal WPARAM(nuint value) => Value = value;
    }
}
