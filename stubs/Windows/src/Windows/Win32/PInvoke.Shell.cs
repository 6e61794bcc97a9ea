// Stand-in for the Windows interop that CsWin32 generates (shell service lookup and the shell event interface ids); linked as source into the parts that lack it.
using global::System;
using global::System.Runtime.InteropServices;
using global::Windows.Win32.Foundation;

namespace Windows.Win32
{
    internal static partial class PInvoke
    {
        internal static readonly Guid SID_STopLevelBrowser = new Guid("4C96BE40-915C-11CF-99D3-00AA004AE837");

        internal static readonly Guid DIID_DShellWindowsEvents = new Guid("FE4106E0-399A-11D0-A48C-00A0C90A8F39");

        internal static readonly Guid DIID_DWebBrowserEvents2 = new Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D");

        [DllImport("SHLWAPI.dll", ExactSpelling = true)]
        internal static extern HRESULT IUnknown_QueryService([MarshalAs(UnmanagedType.IUnknown)] object punk, in Guid guidService, in Guid riid,
            [MarshalAs(UnmanagedType.IUnknown)] out object ppvOut);
    }
}
