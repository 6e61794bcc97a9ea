/*
 * Produces frozen WPF images for icons. Shell icons are looked up by file name and attributes for
 * a file type, a folder or a program, and packaged images cover the multiple-selection and
 * not-found cases. Freezing makes each image read-only, so it can be shared and used from other
 * threads.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ch.renrinix.mountainduck.windows.Interop
{
    public static class PathInterop
    {
        /// <summary>
        /// Win32 file attribute and SHGetFileInfo flag values; SHGFI_LARGEICON is zero, so the
        /// large icon results whenever the small flag is absent.
        /// </summary>
        private const uint FILE_ATTRIBUTE_DIRECTORY = 0x10;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x80;
        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_LARGEICON = 0x0;
        private const uint SHGFI_SMALLICON = 0x1;
        private const uint SHGFI_USEFILEATTRIBUTES = 0x10;

        /// <summary>
        /// The names need not exist: with SHGFI_USEFILEATTRIBUTES the shell answers from the name's
        /// extension and the given attributes only, so file.exe yields the icon for .exe files.
        /// </summary>
        public static ImageSource GetExecutableImageSource() => FromShell("file.exe", FILE_ATTRIBUTE_NORMAL, false);

        public static ImageSource GetFolderImageSource() => FromShell("folder", FILE_ATTRIBUTE_DIRECTORY, false);

        public static ImageSource GetImageSourceFromExtension(string filename, bool small) => FromShell(filename, FILE_ATTRIBUTE_NORMAL, small);

        public static ImageSource GetMultipleImageSource() => FromResource("multipleFilesTemplate.tiff");

        public static ImageSource GetNotFoundImageSource() => FromResource("notfound.tiff");

        private static ImageSource FromResource(string name)
        {
            // Pack URI into the application's Resources/images folder.
            var source = new BitmapImage(new Uri($"pack://application:,,,/Resources/images/{name}", UriKind.Absolute));
            source.Freeze();
            return source;
        }

        private static ImageSource FromShell(string filename, uint attributes, bool small)
        {
            var info = new SHFILEINFO();
            SHGetFileInfo(filename, attributes, ref info, (uint)Marshal.SizeOf(info),
                SHGFI_ICON | SHGFI_USEFILEATTRIBUTES | (small ? SHGFI_SMALLICON : SHGFI_LARGEICON));
            // A zero handle means the shell gave no icon, and null is returned.
            if (info.hIcon == IntPtr.Zero)
            {
                return null;
            }
            try
            {
                var source = Imaging.CreateBitmapSourceFromHIcon(info.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                source.Freeze();
                return source;
            }
            finally
            {
                // The native icon is destroyed in finally, whether the conversion succeeded or
                // threw.
                DestroyIcon(info.hIcon);
            }
        }

        /// <summary>
        /// The layout and fixed string lengths match the native wide-character SHFILEINFO structure
        /// that the call fills in.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string path, uint attributes, ref SHFILEINFO info, uint size, uint flags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr icon);
    }
}
