// Marks queued writes and renames in the metadata so that their files show as syncing until the queue has run them.
using ch.cyberduck.core;
using ch.cyberduck.core.local;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.metadata;
using com.dd.plist;

namespace ch.renrinix.mountainduck.sync
{
    public class MetadataResolveSyncOperations : ProxySyncOperations
    {
        private readonly MetadataService metadata;

        public MetadataResolveSyncOperations(SyncOperations proxy, MetadataService metadata) : base(proxy)
        {
            this.metadata = metadata;
        }

        public override void write(Local local, Path file, Application application)
        {
            // The write mark is stored before the step is passed on, so FailFastCacheCallbacks
            // already treats the file as pending and skips setattr and delete for it.
            metadata.write(file, MetadataStorage.Key.write, MetadataStorage.Key.write.toDictionary());
            base.write(local, file, application);
        }

        public override void rename(Local local, Local target, Path file, Path renamed, FileStatusService.Status status)
        {
            // The rename mark goes on the new path, not the old one, so cache callbacks for the
            // renamed file hold off while the rename is pending.
            metadata.write(renamed, MetadataStorage.Key.rename, MetadataStorage.Key.rename.toDictionary());
            base.rename(local, target, file, renamed, status);
        }
    }
}
