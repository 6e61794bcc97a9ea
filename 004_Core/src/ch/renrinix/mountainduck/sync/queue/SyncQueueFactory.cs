// The sync queue of a mount: runs its operations on the given executor.
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.history;
using ch.renrinix.mountainduck.sync.metadata;

namespace ch.renrinix.mountainduck.sync.queue
{
    public static class SyncQueueFactory
    {
        public static SyncQueue get(SyncOperations executor, FilesystemSessionPool pool, MetadataService metadata, FileHistory history,
            CacheCallbacks callbacks, MountResolver resolver, FilesystemOperationsReachability reachability, SyncQueue.Listener listener)
            => new DefaultSyncQueue(executor, metadata, history, listener);
    }
}
