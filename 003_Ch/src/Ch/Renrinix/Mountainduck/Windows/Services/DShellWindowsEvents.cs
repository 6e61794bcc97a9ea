using System;
using Windows.Win32.UI.Shell;

namespace ch.renrinix.mountainduck.windows.Services
{
    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/aa752084(v=vs.85).aspx
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("FE4106E0-399A-11D0-A48C-00A0C90A8F39")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    interface DShellWindowsEvents: Windows.Win32.UI.Shell.DShellWindowsEvents
    {
        /// <summary>
        /// https://msdn.microsoft.com/en-us/library/aa753689(v=vs.85).aspx
        /// </summary>
        [System.Runtime.InteropServices.DispId(200)]
        void WindowRegistered(int p0);

        /// <summary>
        /// https://msdn.microsoft.com/en-us/library/aa752210(v=vs.85).aspx
        /// </summary>
        [System.Runtime.InteropServices.DispId(201)]
        void WindowRevoked(int p0);
    }
}
