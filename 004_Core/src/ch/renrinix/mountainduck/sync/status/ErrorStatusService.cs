// A file with a failure recorded in its metadata is in state error, else synced.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.metadata;

namespace ch.renrinix.mountainduck.sync.status
{
    public class ErrorStatusService : FileStatusService
    {
        private readonly MetadataService metadata;

        public ErrorStatusService(MetadataService metadata)
        {
            this.metadata = metadata;
        }

        public FileStatusService.Status getStatus(Path file) => getStatus(file, null);

        public FileStatusService.Status getStatus(Path file, java.util.EnumSet flags) =>
            new FileStatusService.Status(metadata.read(file, MetadataStorage.Key.error) != null ? FileStatusService.SyncState.error : FileStatusService.SyncState.synced);
    }
}
