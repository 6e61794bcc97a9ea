// Stand-in for the Windows interop that CsWin32 generates (the friendly overloads a part's own PInvoke lacks); linked as source.
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;

namespace Windows.Win32
{
    internal static partial class PInvoke
    {
        [SupportedOSPlatform("windows5.0")]
        internal static unsafe WIN32_ERROR WNetGetConnection(string lpLocalName, ref char lpRemoteName, ref uint lpnLength)
        {
            fixed (uint* lpnLengthLocal = &lpnLength)
            fixed (char* lpRemoteNameLocal = &lpRemoteName)
            fixed (char* lpLocalNameLocal = lpLocalName)
            {
                return WNetGetConnection((PCWSTR)lpLocalNameLocal, (PWSTR)lpRemoteNameLocal, lpnLengthLocal);
            }
        }
    }
}
