// Stand-in for the Windows interop that CsWin32 generates (the DShellWindowsEvents dispinterface); linked as source into the parts that lack it.
namespace Windows.Win32.UI.Shell
{
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("FE4106E0-399A-11D0-A48C-00A0C90A8F39")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    internal interface DShellWindowsEvents
    {
    }
}
