// Stand-in for the Windows interop that CsWin32 generates (file information by handle); linked as source.
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using Windows.Win32.Storage.FileSystem;

namespace Windows.Win32
{
    internal static partial class CorePInvoke
    {
        [DllImport("KERNEL32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern unsafe bool GetFileInformationByHandleEx(SafeFileHandle hFile, FILE_INFO_BY_HANDLE_CLASS FileInformationClass, void* lpFileInformation, uint dwBufferSize);
    }
}
