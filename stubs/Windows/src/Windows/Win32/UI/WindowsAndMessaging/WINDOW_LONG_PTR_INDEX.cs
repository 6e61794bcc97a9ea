// Stand-in for the Windows interop that CsWin32 generates (WINDOW_LONG_PTR_INDEX); linked as source into the parts that lack it.
namespace Windows.Win32.UI.WindowsAndMessaging
{
    internal enum WINDOW_LONG_PTR_INDEX
    {
        GWL_STYLE = -16,
    }
}
