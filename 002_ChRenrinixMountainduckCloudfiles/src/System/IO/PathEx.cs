// Opens a handle on a file or folder with the given rights, as CreateFile does.
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace System.IO
{
    public static class PathEx
    {
        public static SafeFileHandle CreateFile(ch.cyberduck.core.Local local, FileAccessEx access, FileShare share, FileMode mode, FileAttributesEx flags)
        {
            // Uses the item's absolute path as it stands, with no long-path prefix added.
            return CreateFile(local.getAbsolute(), access, share, mode, flags);
        }

        public static SafeFileHandle CreateFile(string path, FileAccessEx access, FileShare share, FileMode mode, FileAttributesEx flags)
        {
            if (!OperatingSystem.IsWindows())
            {
                // Off Windows the access and flags are ignored. The handle is opened for reading
                // with the same mode and sharing.
                return File.OpenHandle(path, mode, FileAccess.Read, share);
            }
            // The share and mode values pass straight through as the Win32 share mode and creation
            // disposition, and the access and flags go through as raw Win32 bits.
            var handle = CreateFileW(path, (uint)access, (uint)share, IntPtr.Zero, (uint)mode, (uint)flags, IntPtr.Zero);
            // An invalid handle becomes an IOException with the Win32 error as an HRESULT.
            if (handle.IsInvalid) throw new IOException(path, Marshal.GetHRForLastWin32Error());
            return handle;
        }

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFileW(string name, uint access, uint share, IntPtr security, uint disposition, uint flags, IntPtr template);
    }
}
