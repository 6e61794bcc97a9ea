// Hands every call on to another local cache indexer.
using ch.cyberduck.core;
using ch.cyberduck.core.threading;

namespace ch.renrinix.mountainduck.sync.quota
{
    /// <summary>
    /// Subclasses override one member and call base to reach the wrapped indexer. Indexers stack
    /// this way, each adding one behaviour.
    /// </summary>
    public class ProxyLocalCacheIndexer : LocalCacheIndexer
    {
        protected readonly LocalCacheIndexer proxy;

        public ProxyLocalCacheIndexer(LocalCacheIndexer proxy)
        {
            this.proxy = proxy;
        }

        /// <summary>
        /// Every member is virtual and forwards unchanged, so a subclass alters only what it
        /// overrides.
        /// </summary>
        public virtual void index(Path directory, LocalCacheQuotaStrategy strategy, ThreadPool.Priority priority) => proxy.index(directory, strategy, priority);

        public virtual void shutdown() => proxy.shutdown();

        public virtual void purge(Path directory) => proxy.purge(directory);

        public virtual void flush() => proxy.flush();
    }
}
