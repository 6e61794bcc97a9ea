// Stand-in for the Windows interop that CsWin32 generates (PFTASKDIALOGCALLBACK); linked as source into the parts that lack it.
namespace Windows.Win32.UI.Controls
{
    [global::System.Runtime.InteropServices.UnmanagedFunctionPointer(global::System.Runtime.InteropServices.CallingConvention.Winapi)]
    internal delegate Foundation.HRESULT PFTASKDIALOGCALLBACK(Foundation.HWND hwnd, uint msg, Foundation.WPARAM wParam, Foundation.LPARAM lParam, nint lpRefData);
}
