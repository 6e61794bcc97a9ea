// Stand-in for the Windows interop that CsWin32 generates (IConnectionPoint); linked as source into the parts that lack it.
namespace Windows.Win32.System.Com
{
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("B196B286-BAB4-101A-B69C-00AA00341D07")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IConnectionPoint
    {
        unsafe void GetConnectionInterface(global::System.Guid* pIID);

        void GetConnectionPointContainer(out IConnectionPointContainer ppCPC);

        unsafe void Advise([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkSink, uint* pdwCookie);

        void Unadvise(uint dwCookie);
    }
}
