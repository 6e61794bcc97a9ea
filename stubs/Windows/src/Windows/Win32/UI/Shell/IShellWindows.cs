// Stand-in for the Windows interop that CsWin32 generates (IShellWindows); linked as source into the parts that lack it.
namespace Windows.Win32.UI.Shell
{
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("85CB6900-4D95-11CF-960C-0080C7F4EE85")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    internal interface IShellWindows
    {
        int Count { get; }

        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object Item(object index);

        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        object _NewEnum();

        unsafe void Register([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pid, int hwnd, int swClass, int* plCookie);

        unsafe void RegisterPending(int lThreadId, in object pvarloc, in object pvarlocRoot, int swClass, int* plCookie);

        void Revoke(int lCookie);

        void OnNavigate(int lCookie, in object pvarLoc);

        void OnActivated(int lCookie, short fActive);

        /// <summary>
        /// The real interface goes on with OnCreated and ProcessAttachDetach, which are not
        /// declared here.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        unsafe object FindWindowSW(in object pvarLoc, in object pvarLocRoot, int swClass, int* phwnd, int swfwOptions);
    }
}
