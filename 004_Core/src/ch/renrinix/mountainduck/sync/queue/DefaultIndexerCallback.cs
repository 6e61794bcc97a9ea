// Indexes a folder with the mount's indexer, at the priority its action asks for.
using ch.cyberduck.core;
using ch.cyberduck.core.threading;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.indexer;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.sync.cache;

namespace ch.renrinix.mountainduck.sync.queue
{
    /// <summary>
    /// Maps the action to a thread priority, so that only a user action runs at high priority and
    /// any other action runs at low. The callback passes itself to the indexer together with the
    /// reload service on every index call.
    /// </summary>
    public class DefaultIndexerCallback : IndexerCallback
    {
        private readonly DirectoryIndexer indexer;
        private readonly ReloadService reload;
        private readonly DirectoryIndexer.Action action;

        /// <summary>
        /// A callback built from a filesystem takes that filesystem's indexer and reload service
        /// and counts as a user action, so its indexing runs at high priority.
        /// </summary>
        public DefaultIndexerCallback(Filesystem fs) : this(fs.getIndexer(), fs.getReloadService(), DirectoryIndexer.Action.user)
        {
        }

        /// <summary>
        /// Without an explicit action the callback counts as background work and indexes at low
        /// priority.
        /// </summary>
        public DefaultIndexerCallback(DirectoryIndexer indexer, ReloadService reload) : this(indexer, reload, DirectoryIndexer.Action.background)
        {
        }

        public DefaultIndexerCallback(DirectoryIndexer indexer, ReloadService reload, DirectoryIndexer.Action action)
        {
            this.indexer = indexer;
            this.reload = reload;
            this.action = action;
        }

        public void index(Path directory, QueueReadSubmitter submitter, CacheCallbacks callbacks) =>
            indexer.index(directory, this, submitter, callbacks, reload, action == DirectoryIndexer.Action.user ? ThreadPool.Priority.high : ThreadPool.Priority.low);
    }
}
