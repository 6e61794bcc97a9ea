// File helpers that act on the path as given and report the file id the file system keeps for an item.
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace System.IO
{
    public static class FileEx
    {
        public static void Delete(string path) => File.Delete(path);

        public static long GetFileId(string path)
        {
            if (OperatingSystem.IsWindows())
            {
                // BackupSemantics lets the call open folders as well as files. Asking only to read
                // attributes, and sharing read, write and delete, keeps the handle from blocking
                // other users of the item.
                using var handle = PathEx.CreateFile(path, FileAccessEx.ReadAttributes, FileShare.ReadWrite | FileShare.Delete, FileMode.Open, FileAttributesEx.BackupSemantics);
                // A failed query becomes an IOException carrying the Win32 error as an HRESULT,
                // which callers catch as a plain I/O failure.
                if (!GetFileInformationByHandle(handle, out var info)) throw new IOException(path, Marshal.GetHRForLastWin32Error());
                // Joins the two 32-bit halves into one id: high 0x1 and low 0x2 give 0x100000002.
                return ((long)info.nFileIndexHigh << 32) | info.nFileIndexLow;
            }
            var buffer = new byte[256];
            // Any non-zero result from stat is reported as FileNotFoundException, whatever the
            // cause.
            if (stat(path, buffer) != 0) throw new FileNotFoundException(path, path);
            return BitConverter.ToInt64(buffer, 8);
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int stat(string path, byte[] buffer);

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool GetFileInformationByHandle(SafeFileHandle handle, out BY_HANDLE_FILE_INFORMATION info);

        /// <summary>
        /// Of this structure, only nFileIndexHigh and nFileIndexLow are read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct BY_HANDLE_FILE_INFORMATION
        {
            public uint dwFileAttributes;
            public long ftCreationTime, ftLastAccessTime, ftLastWriteTime;
            public uint dwVolumeSerialNumber, nFileSizeHigh, nFileSizeLow, nNumberOfLinks, nFileIndexHigh, nFileIndexLow;
        }
    }
}
