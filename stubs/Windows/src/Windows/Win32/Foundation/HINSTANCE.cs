// Stand-in for the Windows interop that CsWin32 generates (HINSTANCE); linked as source into the parts that lack it.
namespace Windows.Win32.Foundation
{
    internal readonly struct HINSTANCE
    {
        internal readonly nint Value;

        internal HINSTANCE(nint value) => Value = value;
    }
}
