// A folder whose listing was never indexed (placeholder flag set) is in state placeholder, else synced.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.metadata;

namespace ch.renrinix.mountainduck.sync.status
{
    public class MetadataDirectoryIndexStatusService : FileStatusService
    {
        private readonly MetadataService metadata;

        public MetadataDirectoryIndexStatusService(MetadataService metadata)
        {
            this.metadata = metadata;
        }

        public FileStatusService.Status getStatus(Path file, java.util.EnumSet flags) =>
            new FileStatusService.Status(metadata.read(file, MetadataStorage.Key.placeholder) != null ? FileStatusService.SyncState.placeholder : FileStatusService.SyncState.synced);
    }
}
