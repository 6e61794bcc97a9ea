// Walks the local cache of a folder.
using ch.cyberduck.core;
using ch.cyberduck.core.threading;

namespace ch.renrinix.mountainduck.sync.quota
{
    public interface LocalCacheIndexer
    {
        void index(Path directory, LocalCacheQuotaStrategy strategy, ThreadPool.Priority priority);

        void shutdown();

        void purge(Path directory);

        void flush();
    }
}
