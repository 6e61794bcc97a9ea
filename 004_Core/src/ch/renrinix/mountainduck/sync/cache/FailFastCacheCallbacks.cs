// Cache callbacks that leave files alone while the queue still has operations for them, so a listing does not overwrite local changes not yet sent.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.sync.metadata;
using ch.renrinix.mountainduck.sync.queue;

namespace ch.renrinix.mountainduck.sync.cache
{
    public class FailFastCacheCallbacks : ProxyCacheCallbacks
    {
        private readonly MetadataService metadata;
        private readonly SyncQueue queue;

        public FailFastCacheCallbacks(CacheCallbacks proxy, MetadataService metadata, SyncQueue queue) : base(proxy)
        {
            this.metadata = metadata;
            this.queue = queue;
        }

        private bool Pending(Path file) => metadata.read(file, MetadataStorage.Key.write) != null || metadata.read(file, MetadataStorage.Key.rename) != null;

        public override bool setattr(Path file, PathAttributes attributes, bool deletelocalonly) => !Pending(file) && base.setattr(file, attributes, deletelocalonly);

        public override java.util.Set delete(long timestamp, Path file) => Pending(file) ? java.util.Collections.emptySet() : base.delete(timestamp, file);
    }
}
