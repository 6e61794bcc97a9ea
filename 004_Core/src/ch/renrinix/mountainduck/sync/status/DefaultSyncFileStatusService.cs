// The sync state shown for a file: error or queued operations first, then whether it has a local copy (local) or is only a placeholder; a
// path that is neither in the folder nor known to its metadata is remote.
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.metadata;
using ch.renrinix.mountainduck.sync.option;
using ch.renrinix.mountainduck.sync.queue;

namespace ch.renrinix.mountainduck.sync.status
{
    public class DefaultSyncFileStatusService : FileStatusService
    {
        private readonly SyncQueue queue;
        private readonly CacheCallbacks callbacks;
        private readonly MetadataService metadata;
        private readonly SyncOption option;

        public DefaultSyncFileStatusService(SyncQueue queue, CacheCallbacks callbacks, MetadataService metadata, SyncOption option)
        {
            this.queue = queue;
            this.callbacks = callbacks;
            this.metadata = metadata;
            this.option = option;
        }

        public FileStatusService.Status getStatus(Path file, java.util.EnumSet flags)
        {
            var status = new ChainedFileStatusService(new ErrorStatusService(metadata), new RenameInProgressStatusService(metadata),
                new WriteInProgressStatusService(metadata), new PlaceholderStatusService(metadata)).getStatus(file);
            if (status.getState() != FileStatusService.SyncState.synced) return status;
            try
            {
                callbacks.find(file);
            }
            catch (NotfoundException)
            {
                return new FileStatusService.Status(FileStatusService.SyncState.remote);
            }
            return new FileStatusService.Status(option.include(file) ? FileStatusService.SyncState.local : FileStatusService.SyncState.synced);
        }
    }
}
