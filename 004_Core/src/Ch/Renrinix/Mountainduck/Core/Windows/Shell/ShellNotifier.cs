// Tells Explorer that files or folders changed (SHChangeNotify).
using System;
using System.Runtime.InteropServices;
using ch.cyberduck.core;

namespace Ch.Renrinix.Mountainduck.Core.Windows.Shell
{
    /// <summary>
    /// Wrappers over shell32's SHChangeNotify: each reports one event for one absolute local path,
    /// with no second item.
    /// </summary>
    public static class ShellNotifier
    {
        private const int SHCNE_CREATE = 0x2;
        private const int SHCNE_DELETE = 0x4;
        private const int SHCNE_MKDIR = 0x8;
        private const int SHCNE_RMDIR = 0x10;
        private const int SHCNE_UPDATEDIR = 0x1000;
        private const int SHCNE_UPDATEITEM = 0x2000;
        private const uint SHCNF_PATHW = 0x5;
        /// <summary>
        /// Lets the call return as soon as delivery starts, without waiting for listeners; every
        /// wrapper ORs it in except UpdatedDirectory with flush set.
        /// </summary>
        private const uint SHCNF_FLUSHNOWAIT = 0x3000;

        /// <summary>
        /// CharSet.Unicode matches SHCNF_PATHW, which expects dwItem1 as a UTF-16 path.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern void SHChangeNotify(int wEventId, uint uFlags, string dwItem1, IntPtr dwItem2);

        public static void CreatedDirectory(Local folder) => SHChangeNotify(SHCNE_MKDIR, SHCNF_PATHW | SHCNF_FLUSHNOWAIT, folder.getAbsolute(), IntPtr.Zero);

        public static void CreatedFile(Local file) => SHChangeNotify(SHCNE_CREATE, SHCNF_PATHW | SHCNF_FLUSHNOWAIT, file.getAbsolute(), IntPtr.Zero);

        public static void DeletedDirectory(Local folder) => SHChangeNotify(SHCNE_RMDIR, SHCNF_PATHW | SHCNF_FLUSHNOWAIT, folder.getAbsolute(), IntPtr.Zero);

        public static void DeletedFile(Local file) => SHChangeNotify(SHCNE_DELETE, SHCNF_PATHW | SHCNF_FLUSHNOWAIT, file.getAbsolute(), IntPtr.Zero);

        public static void UpdatedItem(Local file) => SHChangeNotify(SHCNE_UPDATEITEM, SHCNF_PATHW | SHCNF_FLUSHNOWAIT, file.getAbsolute(), IntPtr.Zero);

        /// <summary>
        /// With flush true only SHCNF_PATHW is passed and the no-wait bit is left off; with false
        /// the call matches the other wrappers.
        /// </summary>
        public static void UpdatedDirectory(Local folder, bool flush) =>
            SHChangeNotify(SHCNE_UPDATEDIR, SHCNF_PATHW | (flush ? 0 : SHCNF_FLUSHNOWAIT), folder.getAbsolute(), IntPtr.Zero);
    }
}
