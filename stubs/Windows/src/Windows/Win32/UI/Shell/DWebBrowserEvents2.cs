// Stand-in for the Windows interop that CsWin32 generates (the DWebBrowserEvents2 dispinterface); linked as source into the parts that lack it.
namespace Windows.Win32.UI.Shell
{
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    internal interface DWebBrowserEvents2
    {
    }
}
