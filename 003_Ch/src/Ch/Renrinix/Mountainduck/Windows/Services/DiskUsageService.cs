using System.IO;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.features;

namespace ch.renrinix.mountainduck.windows.Services
{
    public class DiskUsageService: ch.renrinix.mountainduck.service.DiskUsageService
    {
        /// <summary>
        /// Get available and total disk space on a given Path.
        /// </summary>
        /// <param name="l">Directory (volume)</param>
        /// <returns>Volume information retrieved from the local operating system with support for files larger than 4 GB.</returns>
        public Quota.Space find(Local l)
        {
            try
            {
                // DriveInfo resolves the volume holding the path; the used space is total minus
                // the free space available to the current user.
                var drive = new DriveInfo(l.getAbsolute());
                var available = drive.AvailableFreeSpace;

                return new Quota.Space(new java.lang.Long(drive.TotalSize - available), new java.lang.Long(available));
            }
            catch (System.Exception e)
            {
                // Any failure, such as an invalid path or a drive that is not ready, becomes
                // LocalAccessDeniedException keeping the original message.
                throw new LocalAccessDeniedException(e.Message, e);
            }
        }
    }
}
