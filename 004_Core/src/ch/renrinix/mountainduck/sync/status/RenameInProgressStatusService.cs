// A file with a rename still queued is in state syncing, else synced.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.metadata;

namespace ch.renrinix.mountainduck.sync.status
{
    /// <summary>
    /// Reports synced whenever no rename is recorded, so in a ChainedFileStatusService the next
    /// service gets asked.
    /// </summary>
    public class RenameInProgressStatusService : FileStatusService
    {
        private readonly MetadataService metadata;

        public RenameInProgressStatusService(MetadataService metadata)
        {
            this.metadata = metadata;
        }

        /// <summary>
        /// Only tests whether the rename entry is non-null; its value is never read, so any stored
        /// value gives syncing.
        /// </summary>
        public FileStatusService.Status getStatus(Path file, java.util.EnumSet flags) =>
            new FileStatusService.Status(metadata.read(file, MetadataStorage.Key.rename) != null ? FileStatusService.SyncState.syncing : FileStatusService.SyncState.synced);
    }
}
