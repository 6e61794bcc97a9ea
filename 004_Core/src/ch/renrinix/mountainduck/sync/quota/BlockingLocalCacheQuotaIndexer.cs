// Walks the cached children of a folder: files that selective sync no longer keeps and that have no queued change lose their local copy.
using ch.cyberduck.core;
using ch.cyberduck.core.threading;
using ch.cyberduck.core.transfer;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.metadata;
using ch.renrinix.mountainduck.sync.option;
using ch.renrinix.mountainduck.sync.queue;
using ThreadPool = ch.cyberduck.core.threading.ThreadPool;

namespace ch.renrinix.mountainduck.sync.quota
{
    /// <summary>
    /// Indexing runs on the caller's thread: it lists the folder's entries from the cache callbacks
    /// and hands each entry's remote path to the strategy.
    /// </summary>
    public class BlockingLocalCacheQuotaIndexer : LocalCacheIndexer
    {
        private readonly Host bookmark;
        private readonly SyncOption option;
        private readonly SyncQueue queue;
        private readonly MetadataService metadata;
        private readonly CacheCallbacks callbacks;
        private readonly MountResolver resolver;
        private readonly SyncOperations sync;

        public BlockingLocalCacheQuotaIndexer(Host bookmark, SyncOption option, SyncQueue queue, MetadataService metadata, CacheCallbacks callbacks,
            MountResolver resolver, SyncOperations sync)
        {
            this.bookmark = bookmark;
            this.option = option;
            this.queue = queue;
            this.metadata = metadata;
            this.callbacks = callbacks;
            this.resolver = resolver;
            this.sync = sync;
        }

        /// <summary>
        /// The priority is ignored here; the wrapping indexers decide the thread and the timing.
        /// </summary>
        public void index(Path directory, LocalCacheQuotaStrategy strategy, ThreadPool.Priority priority)
        {
            foreach (TransferItem item in callbacks.list(directory))
            {
                strategy.visit(item.remote);
            }
        }

        /// <summary>
        /// Keeps no threads or pending work, so shutdown, purge and flush have nothing to do.
        /// </summary>
        public void shutdown()
        {
        }

        public void purge(Path directory)
        {
        }

        public void flush()
        {
        }
    }
}
