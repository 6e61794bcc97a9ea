// A file with an operation still waiting in the queue is in state exclude (not to be touched), else synced.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.metadata;
using ch.renrinix.mountainduck.sync.status;

namespace ch.renrinix.mountainduck.sync.queue
{
    /// <summary>
    /// The queue and the flags are not consulted; the state comes only from the metadata.
    /// </summary>
    public class SyncQueueStatusService : FileStatusService
    {
        private readonly SyncQueue queue;
        private readonly MetadataService metadata;

        public SyncQueueStatusService(SyncQueue queue, MetadataService metadata)
        {
            this.queue = queue;
            this.metadata = metadata;
        }

        public FileStatusService.Status getStatus(Path file) => getStatus(file, null);

        /// <summary>
        /// Asks the rename-in-progress service and then the write-in-progress service through a
        /// chain. A syncing result from either becomes exclude, and any other result becomes
        /// synced.
        /// </summary>
        public FileStatusService.Status getStatus(Path file, java.util.EnumSet flags) =>
            new FileStatusService.Status(new ChainedFileStatusService(new RenameInProgressStatusService(metadata), new WriteInProgressStatusService(metadata)).getStatus(file).getState()
                == FileStatusService.SyncState.syncing ? FileStatusService.SyncState.exclude : FileStatusService.SyncState.synced);
    }
}
