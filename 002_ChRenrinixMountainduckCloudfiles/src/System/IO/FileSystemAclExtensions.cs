// Applies access rules to the local item of a remote file or to a folder path (only on Windows, where files carry such rules).
using System.Security.AccessControl;

namespace System.IO
{
    public static class FileSystemAclExtensions
    {
        /// <summary>
        /// Forwards to the string overload with the local item's absolute path.
        /// </summary>
        public static void SetAccessControl(this DirectorySecurity security, ch.cyberduck.core.Local local, AccessControlSections sections) =>
            SetAccessControl(security, local.getAbsolute(), sections);

        public static void SetAccessControl(this DirectorySecurity security, string path, AccessControlSections sections)
        {
            // On other systems this does nothing, so callers need no platform check.
            if (!OperatingSystem.IsWindows()) return;
            if (Directory.Exists(path))
            {
                new DirectoryInfo(path).SetAccessControl(security);
            }
            else
            {
                // A file cannot take a DirectorySecurity. Its descriptor is therefore copied in
                // binary form into a FileSecurity, limited to the given sections.
                var file = new FileSecurity();
                file.SetSecurityDescriptorBinaryForm(security.GetSecurityDescriptorBinaryForm(), sections);
                new FileInfo(path).SetAccessControl(file);
            }
        }

        public static void PersistUnsafe(FileSystemSecurity? security, ch.cyberduck.core.Local local)
        {
            // Null security means no rule is needed, so nothing is written.
            if (security == null || !OperatingSystem.IsWindows()) return;
            // Denied access and I/O errors are swallowed. A failure to apply the rules leaves the
            // item as it was, and the caller is not told.
            try
            {
                if (Directory.Exists(local.getAbsolute()))
                {
                    var directory = new DirectorySecurity();
                    // A folder needs a DirectorySecurity, so the rules are carried over through
                    // the binary descriptor.
                    directory.SetSecurityDescriptorBinaryForm(security.GetSecurityDescriptorBinaryForm());
                    new DirectoryInfo(local.getAbsolute()).SetAccessControl(directory);
                }
                else
                {
                    // For a file the security must be a FileSecurity, which is what
                    // WindowsAcl.Translate returns.
                    new FileInfo(local.getAbsolute()).SetAccessControl((FileSecurity)security);
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (IOException)
            {
            }
        }
    }
}
