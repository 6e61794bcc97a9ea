// Stand-in for the Windows interop that CsWin32 generates (IConnectionPointContainer); linked as source into the parts that lack it.
namespace Windows.Win32.System.Com
{
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("B196B284-BAB4-101A-B69C-00AA00341D07")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IConnectionPointContainer
    {
        void EnumConnectionPoints([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] out object ppEnum);

        unsafe void FindConnectionPoint(global::System.Guid* riid, out IConnectionPoint ppCP);
    }
}
