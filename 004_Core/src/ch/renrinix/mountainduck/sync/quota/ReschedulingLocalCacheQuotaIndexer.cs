// Runs the local cache quota index of a folder again after the rescan interval, until shut down.
using System.Threading;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.sync.metadata;
using ThreadPool = ch.cyberduck.core.threading.ThreadPool;

namespace ch.renrinix.mountainduck.sync.quota
{
    public class ReschedulingLocalCacheQuotaIndexer : ProxyLocalCacheIndexer
    {
        private readonly MetadataService metadata;
        private Timer timer;

        public ReschedulingLocalCacheQuotaIndexer(LocalCacheIndexer proxy, MetadataService metadata) : base(proxy)
        {
            this.metadata = metadata;
        }

        /// <summary>
        /// The folder is indexed at once, and then every interval milliseconds on a timer thread.
        /// An interval of zero or less disables the repeat.
        /// </summary>
        public override void index(Path directory, LocalCacheQuotaStrategy strategy, ThreadPool.Priority priority)
        {
            base.index(directory, strategy, priority);
            var interval = PreferencesFactory.get().getLong("fs.sync.cache.indexer.interval.ms");
            if (interval > 0)
            {
                // Each call replaces the earlier timer, so only the folder indexed most recently
                // keeps being re-run.
                timer?.Dispose();
                timer = new Timer(_ => base.index(directory, strategy, priority), null, interval, interval);
            }
        }

        /// <summary>
        /// Disposes the timer before forwarding, so no timed re-index starts after shutdown begins.
        /// </summary>
        public override void shutdown()
        {
            timer?.Dispose();
            base.shutdown();
        }
    }
}
