// The Windows access rules for the local item of a remote file: a file the remote does not let the user write is made read-only for the user; null when no rule is needed.
using System.Security.AccessControl;
using System.Security.Principal;
using ch.renrinix.mountainduck.fs;

namespace Ch.Renrinix.Mountainduck.Windows.Core.Security
{
    public static class WindowsAcl
    {
        public static FileSystemSecurity? Translate(ch.cyberduck.core.Path file, Filesystem fs)
        {
            var permission = file.attributes().getPermission();
            if (permission == null || permission.isWritable() || !global::System.OperatingSystem.IsWindows())
            {
                return null;
            }
            var security = new FileSecurity();
            security.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().User!, FileSystemRights.Write | FileSystemRights.Delete, AccessControlType.Deny));
            return security;
        }
    }
}
