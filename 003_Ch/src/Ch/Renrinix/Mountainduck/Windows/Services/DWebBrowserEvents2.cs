using System;
using System.Runtime.InteropServices;
using Windows.Win32.UI.Shell;

namespace ch.renrinix.mountainduck.windows.Services
{
    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/aa752085(v=vs.85).aspx
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    interface DWebBrowserEvents2: Windows.Win32.UI.Shell.DWebBrowserEvents2
    {
        /// <summary>
        /// https://msdn.microsoft.com/en-us/library/aa768281(v=vs.85).aspx
        /// </summary>
        [System.Runtime.InteropServices.DispId(259)]
        void DocumentComplete([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pDisp, in string URL);
        
        /// <summary>
        /// https://msdn.microsoft.com/en-us/library/aa768285(v=vs.85).aspx
        /// </summary>
        [System.Runtime.InteropServices.DispId(252)]
        void NavigateComplete2([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object pDisp, in string URL);
    }
}
