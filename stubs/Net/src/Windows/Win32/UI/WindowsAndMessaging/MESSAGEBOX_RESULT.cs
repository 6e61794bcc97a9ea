// Stand-in for the core library's public Windows interop (as CsWin32 generates it): the button that closed a dialog.
namespace Windows.Win32.UI.WindowsAndMessaging
{
    public enum MESSAGEBOX_RESULT
    {
        IDCANCEL = 2,
    }
}
