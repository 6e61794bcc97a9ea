// Hands every indexer call on to another indexer; subclasses change the calls they need to.
using ch.cyberduck.core;
using ch.cyberduck.core.threading;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.indexer;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.queue;

namespace ch.renrinix.mountainduck.sync.indexer
{
    /// <summary>
    /// Base of the indexer decorators (locking, threaded, rescheduling). Each method is virtual and
    /// by default calls the wrapped indexer with unchanged arguments and returns its result. A
    /// subclass overrides only the calls it alters, and a chain of wrappers passes every other call
    /// straight through.
    /// </summary>
    public class ProxyDirectoryIndexer : DirectoryIndexer
    {
        /// <summary>
        /// The next indexer in the chain; protected so subclasses can reach it directly.
        /// </summary>
        protected readonly DirectoryIndexer proxy;

        public ProxyDirectoryIndexer(DirectoryIndexer proxy)
        {
            this.proxy = proxy;
        }

        public virtual void index(Path directory, IndexerCallback callback, QueueReadSubmitter submitter, CacheCallbacks callbacks, ReloadService reload, ThreadPool.Priority priority) =>
            proxy.index(directory, callback, submitter, callbacks, reload, priority);

        public virtual void cache(Path directory, QueueReadSubmitter submitter, CacheCallbacks callbacks, IndexerCallback callback) => proxy.cache(directory, submitter, callbacks, callback);

        /// <summary>
        /// Both pause overloads and resume return the wrapped indexer's Future as is, so callers
        /// can wait on the inner pause or resume.
        /// </summary>
        public virtual java.util.concurrent.Future pause(Filesystem.Pause cause) => proxy.pause(cause);

        public virtual java.util.concurrent.Future pause(DirectoryIndexer.Status status) => proxy.pause(status);

        public virtual java.util.concurrent.Future resume(Filesystem.Resume cause) => proxy.resume(cause);

        /// <summary>
        /// Passed on so shutting down the outer wrapper reaches the indexer at the bottom of the
        /// chain.
        /// </summary>
        public virtual void shutdown() => proxy.shutdown();

        public virtual DirectoryIndexer.Stats getStats() => proxy.getStats();
    }
}
