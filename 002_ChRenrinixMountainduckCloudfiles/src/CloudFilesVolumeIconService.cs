/*
 * Writes the protocol's mount icon as the folder icon of a Cloud Files mount point through the
 * shell folder custom settings API, forcing the write.
 */
namespace Ch.Renrinix.Mountainduck.Cloudfiles {
    using Ch.Renrinix.Mountainduck.Core.Fs;

    using ch.cyberduck.core;

    using org.apache.logging.log4j;

    using System.Runtime.InteropServices;
    using static global::Windows.Win32.PInvoke;
    using static System.Runtime.InteropServices.Marshal;

    public static class CloudFilesVolumeIconService {
        private static readonly Logger Log = LogManager.getLogger(typeof(CloudFilesVolumeIconService).FullName);

        public unsafe static void Set(string path, IMountIconService iconService, Host bookmark) {
            var iconPath = iconService.IconPath(bookmark.getProtocol());

            // No icon for the protocol leaves the folder unchanged.
            if (string.IsNullOrWhiteSpace(iconPath)) {
                return;
            }
            // fixed pins the string for the native call, and cchIconFile is its length without the
            // terminator. A failed HRESULT is only logged, and only when debug logging is on.
            fixed (char* icon = iconPath) {
                var settings = new global::Windows.Win32.UI.Shell.SHFOLDERCUSTOMSETTINGS() {
                    dwSize = (uint)SizeOf<global::Windows.Win32.UI.Shell.SHFOLDERCUSTOMSETTINGS>(),
                    dwMask = FCSM_ICONFILE,
                    pszIconFile = icon,
                    cchIconFile = (uint)iconPath.Length,
                };

                var hr = SHGetSetFolderCustomSettings(ref settings, path, FCS_FORCEWRITE);
                if (hr.Failed) {
                    if (Log.isDebugEnabled()) {
                        Log.warn("Failure setting cloud files mount point icon", Marshal.GetExceptionForHR(hr.Value));
                    }
                }
            }
        }
    }
}
