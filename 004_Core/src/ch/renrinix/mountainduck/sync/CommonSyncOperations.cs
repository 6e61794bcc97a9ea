// Sync steps common to all storages: temporary files are not sent, and a deleted or renamed file leaves the local cache.
using ch.cyberduck.core;
using ch.cyberduck.core.local;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.metadata;

namespace ch.renrinix.mountainduck.sync
{
    /// <summary>
    /// Only write and mkdir are filtered; every other step goes through the proxy unchanged.
    /// </summary>
    public class CommonSyncOperations : ProxySyncOperations
    {
        private readonly CacheCallbacks callbacks;
        private readonly MetadataService metadata;
        private readonly FilesystemFilenameBlacklist temporary;
        private readonly FilesystemOperations operations;

        public CommonSyncOperations(SyncOperations proxy, CacheCallbacks callbacks, MetadataService metadata, FilesystemFilenameBlacklist temporary, FilesystemOperations operations) : base(proxy)
        {
            this.callbacks = callbacks;
            this.metadata = metadata;
            this.temporary = temporary;
            this.operations = operations;
        }

        public override void write(Local local, Path file, Application application)
        {
            // A path matched by the temporary-name blacklist is silently skipped. No upload
            // happens, no exception reaches the caller, and the layers below never see the step.
            if (temporary.contains(file)) return;
            base.write(local, file, application);
        }

        public override void mkdir(Local local, Path directory)
        {
            // Folders are filtered the same way, so a matching folder is never created remotely.
            if (temporary.contains(directory)) return;
            base.mkdir(local, directory);
        }
    }
}
