// Stand-in for the core library's Windows strings: loads the system's localized strings by resource id from shell32.
using System;
using System.Runtime.InteropServices;

namespace Ch.Cyberduck.Core.I18n
{
    public class StringLoader : IDisposable
    {
        private const uint LOAD_LIBRARY_AS_DATAFILE = 0x2;
        private const uint LOAD_LIBRARY_AS_IMAGE_RESOURCE = 0x20;

        private readonly IntPtr module;

        public StringLoader()
        {
            module = LoadLibraryEx("shell32.dll", IntPtr.Zero, LOAD_LIBRARY_AS_DATAFILE | LOAD_LIBRARY_AS_IMAGE_RESOURCE);
            if (module == IntPtr.Zero) {
                throw new System.ComponentModel.Win32Exception();
            }
        }

        public string GetString(uint id)
        {
            var length = LoadString(module, id, out var text, 0);
            if (length == 0) {
                throw new System.ComponentModel.Win32Exception();
            }
            return Marshal.PtrToStringUni(text, length);
        }

        public void Dispose() => FreeLibrary(module);

        [DllImport("KERNEL32.dll", EntryPoint = "LoadLibraryExW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibraryEx(string lpLibFileName, IntPtr hFile, uint dwFlags);

        [DllImport("KERNEL32.dll", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hLibModule);

        [DllImport("USER32.dll", EntryPoint = "LoadStringW", SetLastError = true)]
        private static extern int LoadString(IntPtr hInstance, uint uID, out IntPtr lpBuffer, int cchBufferMax);
    }
}
