// Queues the download through the sync operations.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.sync.queue
{
    /// <summary>
    /// Forwards each read straight to the sync operations with no check of its own.
    /// FailFastQueueReadSubmitter can wrap it to add the error check.
    /// </summary>
    public class DefaultQueueReadSubmitter : QueueReadSubmitter
    {
        private readonly SyncOperations sync;

        public DefaultQueueReadSubmitter(SyncOperations sync)
        {
            this.sync = sync;
        }

        public void read(Local local, Path file) => sync.read(local, file);
    }
}
