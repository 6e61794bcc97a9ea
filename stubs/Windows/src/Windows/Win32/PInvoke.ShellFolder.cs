// Stand-in for the Windows interop that CsWin32 generates (shell folder settings, private profile strings, HRESULT_FROM_WIN32); linked as source into 002.
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;

namespace Windows.Win32
{
    internal static partial class PInvoke
    {
        internal const uint FCSM_ICONFILE = 0x10;
        internal const uint FCS_READ = 0x1;
        internal const uint FCS_FORCEWRITE = 0x2;

        internal static HRESULT HRESULT_FROM_WIN32(WIN32_ERROR error) => (int)error <= 0 ? (int)error : unchecked((int)(((uint)error & 0x0000FFFF) | 0x80070000));

        [DllImport("SHELL32.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        internal static extern HRESULT SHGetSetFolderCustomSettings(ref UI.Shell.SHFOLDERCUSTOMSETTINGS pfcs, string pszPath, uint dwReadWrite);

        [DllImport("KERNEL32.dll", ExactSpelling = true, EntryPoint = "WritePrivateProfileStringW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

        [DllImport("KERNEL32.dll", ExactSpelling = true, EntryPoint = "GetPrivateProfileStringW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern unsafe uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, char* lpReturnedString, uint nSize, string lpFileName);
    }
}
