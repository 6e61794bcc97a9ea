// Stand-in for the Windows interop that CsWin32 generates (the ShellWindows coclass); linked as source into the parts that lack it.
namespace Windows.Win32.UI.Shell
{
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("9BA05972-F6A8-11CF-A442-00A0C90A8F39")]
    internal class ShellWindows
    {
    }
}
