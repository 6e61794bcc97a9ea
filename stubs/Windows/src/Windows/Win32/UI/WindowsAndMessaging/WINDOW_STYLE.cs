// Stand-in for the Windows interop that CsWin32 generates (WINDOW_STYLE); linked as source into the parts that lack it.
namespace Windows.Win32.UI.WindowsAndMessaging
{
    [global::System.Flags]
    internal enum WINDOW_STYLE : uint
    {
        WS_MAXIMIZEBOX = 0x00010000,
    }
}
