// A file with an upload still queued is in state syncing, else synced.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.metadata;

namespace ch.renrinix.mountainduck.sync.status
{
    /// <summary>
    /// Reports synced whenever no write is recorded, so in a ChainedFileStatusService the next
    /// service gets asked.
    /// </summary>
    public class WriteInProgressStatusService : FileStatusService
    {
        private readonly MetadataService metadata;

        public WriteInProgressStatusService(MetadataService metadata)
        {
            this.metadata = metadata;
        }

        /// <summary>
        /// Only tests whether the write entry is non-null; its value is never read, so any stored
        /// value gives syncing.
        /// </summary>
        public FileStatusService.Status getStatus(Path file, java.util.EnumSet flags) =>
            new FileStatusService.Status(metadata.read(file, MetadataStorage.Key.write) != null ? FileStatusService.SyncState.syncing : FileStatusService.SyncState.synced);
    }
}
