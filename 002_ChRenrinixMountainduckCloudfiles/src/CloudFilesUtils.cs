/*
 * Customises folders in a Cloud Files sync root through desktop.ini, setting a localized display
 * name or a folder icon. SetDisplayName and SetFolderBadge first read the current value and return
 * if it already matches. Otherwise they call CreatePlaceholderWithUnicodePreamble so desktop.ini
 * exists as an in-sync placeholder starting with a UTF-16 byte order mark. They copy the sync
 * root's access rules onto it with SetDesktopIniAcl, then write the value through a Win32 profile
 * or shell API. Errors are logged, not thrown.
 */
namespace Ch.Renrinix.Mountainduck.Cloudfiles {
    using Ch.Renrinix.Mountainduck.Core.Windows.Shell;
    using ch.cyberduck.core;
    using global::org.apache.logging.log4j;
    using System;
    using System.Collections.Generic;

    using System.IO;

    using System.Runtime.InteropServices;
    using System.Security.AccessControl;
    using System.Text;
    using global::Windows.Security.Cryptography;
    using static System.IO.File;
    using static global::Windows.Win32.PInvoke;

    using global::Windows.Win32.UI.Shell;

    using global::Windows.Win32.Foundation;

    using CfWrapper;

    /// <summary>
    /// Utility methods for CloudFiles based Filesystem implementation
    /// </summary>
    public static class CloudFilesUtils {
        /// <summary>
        /// Sets the directory folder display name
        /// </summary>
        /// <param name="local">The local directory</param>
        /// <param name="name">The display name of the directory</param>
        public unsafe static void SetDisplayName(CfWrapper.CloudFiles cf, ICloudFilesDirectoryFinder finder, Host bookmark,  Local local, string name) {
            // Only for directories, not for files
            if (local.isFile()) {
                return;
            }

            // No name is set, nothing to do
            if (string.IsNullOrEmpty(name)) {
                return;
            }

            string directory = local.getAbsolute();
            string desktopIni = System.IO.Path.Join(directory, "desktop.ini");
            // The extended-prefix form is what the profile API calls below read and write; the
            // plain path serves the file-system calls.
            string extendedDesktopIni = PathInternal.EnsureExtendedPrefixIfNeeded(desktopIni);

            // Check the current assigned name
            var currentName = GetLocalizedName(extendedDesktopIni);

            // display name already up to date
            if (string.Equals(name, currentName)) {
                // string.Equals is ordinal, so a change only in letter case still rewrites the
                // name.
                return;
            }

            var exception = CreatePlaceholderWithUnicodePreamble(cf, desktopIni);
            if (exception != null) {
                Log.warn("Failure creating " + desktopIni, exception);
                return;
            }

            SetDesktopIniAcl(finder, desktopIni);

            // The shell reads desktop.ini only for a folder marked ReadOnly or System; existing
            // attributes are kept by OR-ing the new ones in.
            File.SetAttributes(desktopIni, File.GetAttributes(desktopIni) | FileAttributes.Hidden | FileAttributes.System);
            File.SetAttributes(directory, File.GetAttributes(directory) | FileAttributes.ReadOnly);

            // Now try to set the display name
            if (!WritePrivateProfileString(
                    ".ShellClassInfo",
                    "LocalizedResourceName",
                    name,
                    extendedDesktopIni
                )) {
                // The last Win32 error is turned into an exception for the log; the method still
                // returns normally.
                Log.warn($"Failed writing localized resource name for {local}", Marshal.GetExceptionForHR(Marshal.GetHRForLastWin32Error()));
            }
        }

        /// <summary>
        /// Reads the Access section of the ACL on the finder's root folder and writes it to the ini
        /// file, so desktop.ini gets the same rules as the sync root; failures are only logged.
        /// </summary>
        public static void SetDesktopIniAcl(ICloudFilesDirectoryFinder finder, string iniPath) {
            try {
                new DirectorySecurity(finder.find().getAbsolute(), AccessControlSections.Access)
                    .SetAccessControl(iniPath, AccessControlSections.Access);
            }
            catch (global::System.Exception e) {
                Log.warn("Failure setting access control on \"" + iniPath + "\"", e);
            }
        }

        /// <summary>
        /// Returns the failure instead of throwing, or null on success. A missing file is created
        /// as an in-sync placeholder with current times and its UTF-8 name as file identity. An
        /// existing file that isn't a placeholder, or whose state can't be read, is converted. In
        /// each case it is then pinned Excluded and made to begin with the UTF-16 byte order mark.
        /// </summary>
        public static global::System.Exception? CreatePlaceholderWithUnicodePreamble(CfWrapper.CloudFiles cfApi, string path) {
            var name = System.IO.Path.GetFileName(path);
            var directoryPath = System.IO.Path.GetDirectoryName(path);
            PlaceholderState state = default;

            if (!System.IO.Path.Exists(path)) {
                IReadOnlyList<PlaceholderCreateResult> results;

                using (var context = cfApi.CreatePlaceholders(directoryPath)) {
                    var now = DateTimeOffset.Now;
                    context.AddFile(new CreatePlaceholderInfo {
                        FileName = name,
                        Flags = PlaceholderCreateFlags.MarkInSync,
                        AccessTime = now,
                        ChangeTime = now,
                        CreationTime = now,
                        LastWriteTime = now,
                    }, 0, CryptographicBuffer.ConvertStringToBinary(name, BinaryStringEncoding.Utf8));
                    try {
                        context.Execute();
                    }
                    catch (global::System.Exception e) {
                        return e;
                    }
                    finally {
                        results = context.Results;
                    }
                }

                // Only one file was added, so results[0] is desktop.ini's outcome; an Error there
                // becomes an exception from its HRESULT.
                if (results[0].Error) {
                    return Marshal.GetExceptionForHR(results[0].Result);
                }
            }
            else if (CfWrapper.CloudFiles.GetPlaceholderState(path, ref state) != null || !state.HasFlag(PlaceholderState.Placeholder)) {
                // turn path to placeholder.
                try {
                    cfApi.ConvertToPlaceholder(path, CryptographicBuffer.ConvertStringToBinary(name, BinaryStringEncoding.Utf8));
                }
                catch (global::System.Exception e) {
                    return e;
                }
            }

            try {
                cfApi.SetPinState(path, PinState.Excluded, SetPinFlags.None);

                // https://stackoverflow.com/a/3688628
                using var stream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                // new UnicodeEncoding() is little-endian with a byte order mark, so the preamble
                // is the two bytes FF FE. A file starting with them lets the profile API write the
                // later text as UTF-16, so non-ASCII names survive.
                var preamble = UTF16Preamble.AsSpan();
                var bytes = new byte[preamble.Length];
                if (stream.Read(bytes, 0, bytes.Length) != bytes.Length || !preamble.SequenceEqual(bytes)) {
                    // happens that a placeholder already has some content, then flushing this content at once will cause an exception DisableOnDemandPopulation + SetInSyncState
                    // empty file truncates and writes preamble
                    stream.SetLength(0);
                    stream.Write(UTF16Preamble, 0, preamble.Length);
                }
            }
            catch (global::System.Exception e) {
                return e;
            }

            return null;
        }

        /// <summary>
        /// Sets appIcon as the folder's icon file through desktop.ini. The read uses a pinned
        /// 32K-character buffer; the write pins appIcon itself, forces the write and then tells
        /// Explorer the directory changed.
        /// </summary>
        public static unsafe void SetFolderBadge(CfWrapper.CloudFiles cf, ICloudFilesDirectoryFinder finder, Local folder, string appIcon) {
            var directory = folder.getAbsolute();
            var desktopIni = System.IO.Path.Join(directory, "desktop.ini");

            var settings = new SHFOLDERCUSTOMSETTINGS() {
                dwSize = (uint)Marshal.SizeOf<SHFOLDERCUSTOMSETTINGS>()
            };
            char[] buffer = GC.AllocateUninitializedArray<char>(32 * 1024, true);

            HRESULT hr;
            fixed (char* pt = buffer) {
                settings.dwMask = FCSM_ICONFILE;
                settings.cchIconFile = (uint)buffer.Length;
                settings.pszIconFile = pt;

                hr = SHGetSetFolderCustomSettings(ref settings, directory, FCS_READ);
                // Matches when the stored path equals appIcon ignoring case and ends right after
                // it. For C:\app.ico (10 chars), buffer[0..10] must match and buffer[10] must be
                // the terminator, so a stored C:\app.ico2 is rewritten.
                if (
                    hr.Succeeded &&
                    appIcon.AsSpan().Equals(buffer.AsSpan(0, appIcon.Length), StringComparison.OrdinalIgnoreCase) &&
                    buffer[appIcon.Length] == '\0'
                ) {
                    // up to date
                    return;
                }
            }

            // Freed in the outer finally only if Alloc ran, covering every early return after it.
            GCHandle iconPathHandle = default;
            try {
                var exception = CreatePlaceholderWithUnicodePreamble(cf, desktopIni);
                if (exception != null) {
                    Log.warn("Failure creating " + desktopIni, exception);
                    return;
                }

                SetDesktopIniAcl(finder, desktopIni);

                iconPathHandle = GCHandle.Alloc(appIcon, GCHandleType.Pinned);

                settings.dwMask = FCSM_ICONFILE;
                settings.cchIconFile = (uint)appIcon.Length;
                settings.pszIconFile = (char*)iconPathHandle.AddrOfPinnedObject();

                try {
                    hr = SHGetSetFolderCustomSettings(ref settings, directory, FCS_FORCEWRITE);
                    if (hr.Failed) {
                        Log.warn("Failure persisting IconResource: " + directory, Marshal.GetExceptionForHR(hr.Value));
                        return;
                    }

                    ShellNotifier.UpdatedDirectory(folder, true);
                }
                finally {
                    // When the attempt left no desktop.ini, the directory's ReadOnly attribute is
                    // stripped, whether or not the write succeeded.
                    if (!Exists(desktopIni)) {
                        StripReadOnly(directory);
                    }
                }
            }
            finally {
                if (iconPathHandle.IsAllocated) {
                    iconPathHandle.Free();
                }
            }
        }

        /// <summary>
        /// Clears only the ReadOnly bit and keeps the other attributes; every error, including a
        /// missing path, is ignored.
        /// </summary>
        public static void StripReadOnly(string path) {
            try {
                FileAttributes attributes = System.IO.File.GetAttributes(path);
                if ((attributes & FileAttributes.ReadOnly) != 0) {
                    System.IO.File.SetAttributes(path, attributes & ~(FileAttributes.ReadOnly));
                }
            }
            catch { }
        }

        /// <summary>
        /// Grows the buffer from 48 characters, doubling while the result may be cut off;
        /// GetPrivateProfileString then returns capacity - 1. For a 60-character name, capacity 48
        /// gives 47 with a terminator at index 47, so it retries with 96, gets 60 and stops. A
        /// missing or empty key returns an empty string.
        /// </summary>
        private static unsafe string GetLocalizedName(string path) {
            int capacity = 48;
            char[] buffer;
            uint written;
            while (true) {
                buffer = GC.AllocateUninitializedArray<char>(capacity, true);

                fixed (char* pt = buffer) {
                    written = GetPrivateProfileString(
                        ".ShellClassInfo",
                        "LocalizedResourceName",
                        default,
                        pt,
                        (uint)buffer.Length,
                        path);
                }

                if (written == default) {
                    return string.Empty;
                }

                if (written != capacity - 1 || buffer[written] != '\0') {
                    break;
                }

                capacity *= 2;
            }

            return buffer.AsSpan(0, (int)written).ToString();
        }

        private static readonly Logger Log = LogManager.getLogger("CloudFilesUtils");

        /// <summary>
        /// Used both to recognise and to write the UTF-16 byte order mark at the start of
        /// desktop.ini.
        /// </summary>
        private static readonly byte[] UTF16Preamble = new UnicodeEncoding().GetPreamble();
    }
}
