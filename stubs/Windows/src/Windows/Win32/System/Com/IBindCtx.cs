// Stand-in for the Windows interop that CsWin32 generates (IBindCtx); linked as source into the parts that lack it.
namespace Windows.Win32.System.Com
{
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("0000000E-0000-0000-C000-000000000046")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IBindCtx
    {
    }
}
