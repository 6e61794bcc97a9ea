// A file written from the local disk is no longer a placeholder.
using ch.cyberduck.core;
using ch.cyberduck.core.local;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.metadata;

namespace ch.renrinix.mountainduck.sync
{
    /// <summary>
    /// Only write is changed; every other step passes on unchanged.
    /// </summary>
    public class PlaceholderStatusSyncOperations : ProxySyncOperations
    {
        private readonly MetadataService metadata;
        private readonly FilesystemOperations operations;

        public PlaceholderStatusSyncOperations(SyncOperations proxy, MetadataService metadata, FilesystemOperations operations) : base(proxy)
        {
            this.metadata = metadata;
            this.operations = operations;
        }

        public override void write(Local local, Path file, Application application)
        {
            // The placeholder metadata is cleared before the write is handed on, so it stays
            // cleared even if the upload then fails.
            metadata.delete(file, MetadataStorage.Key.placeholder);
            base.write(local, file, application);
        }
    }
}
