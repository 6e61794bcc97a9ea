// Holds the folder's lock while it is indexed.
using ch.cyberduck.core;
using ch.cyberduck.core.threading;
using ch.renrinix.mountainduck.indexer;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.@lock;
using ch.renrinix.mountainduck.sync.queue;

namespace ch.renrinix.mountainduck.sync.indexer
{
    /// <summary>
    /// Indexing of a folder runs while the given PathLock holds its path, so any caller that takes
    /// the same lock for that path waits for it.
    /// </summary>
    public class LockingDirectoryIndexer : ProxyDirectoryIndexer
    {
        private readonly PathLock @lock;

        public LockingDirectoryIndexer(DirectoryIndexer proxy, PathLock @lock) : base(proxy)
        {
            this.@lock = @lock;
        }

        public override void index(Path directory, IndexerCallback callback, QueueReadSubmitter submitter, CacheCallbacks callbacks, ReloadService reload, ThreadPool.Priority priority)
        {
            // Blocks until the path's lock can be taken, before the wrapped indexer starts.
            @lock.@lock(directory);
            try
            {
                base.index(directory, callback, submitter, callbacks, reload, priority);
            }
            finally
            {
                // In finally so a failing index still frees the folder; otherwise later index
                // calls for it would wait on the lock.
                @lock.unlock(directory);
            }
        }
    }
}
