// Told when the indexer has brought a folder in step, to index further folders.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.queue;

namespace ch.renrinix.mountainduck.indexer
{
    public interface IndexerCallback
    {
        static readonly IndexerCallback disabled = new Disabled();

        void index(Path directory, QueueReadSubmitter submitter, CacheCallbacks callbacks);

        private sealed class Disabled : IndexerCallback
        {
            public void index(Path directory, QueueReadSubmitter submitter, CacheCallbacks callbacks)
            {
            }
        }
    }
}
