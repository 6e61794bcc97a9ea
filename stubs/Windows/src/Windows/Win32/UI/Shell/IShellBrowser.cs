// Stand-in for the Windows interop that CsWin32 generates (IShellBrowser, queried only); linked as source into the parts that lack it.
namespace Windows.Win32.UI.Shell
{
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("000214E2-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IShellBrowser
    {
    }
}
