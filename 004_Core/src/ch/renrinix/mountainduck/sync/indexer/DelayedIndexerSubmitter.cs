// Indexes monitored folders after a delay: a folder still a placeholder waits the monitor delay, others are indexed at once.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.indexer;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.queue;

namespace ch.renrinix.mountainduck.sync.indexer
{
    /// <summary>
    /// Submits folder-indexing work through the base submitter; the nested callback turns each due
    /// operation into an index call.
    /// </summary>
    public class DelayedIndexerSubmitter : DelayedSubmitter
    {
        /// <summary>
        /// Only submitter, callbacks and callback reach the index callback. The base gets 0L as its
        /// long argument, where the lock submitter passes its configured lock delay.
        /// </summary>
        public DelayedIndexerSubmitter(FilesystemOperations operations, QueueReadSubmitter submitter, CacheCallbacks callbacks, FileStatusService status, IndexerCallback callback)
            : base(new IndexCallback(submitter, callbacks, callback), 0L)
        {
        }

        /// <summary>
        /// Stamps the submission with the current time in milliseconds and forwards the caller's
        /// delay, with false as the final argument.
        /// </summary>
        public void submit(object reference, object operation, java.lang.Long delay) =>
            submit(reference, operation, java.lang.Long.valueOf(java.lang.System.currentTimeMillis()), delay, false);

        private sealed class IndexCallback : DelayedSubmitter.Callback
        {
            private readonly QueueReadSubmitter submitter;
            private readonly CacheCallbacks callbacks;
            private readonly IndexerCallback callback;

            public IndexCallback(QueueReadSubmitter submitter, CacheCallbacks callbacks, IndexerCallback callback)
            {
                this.submitter = submitter;
                this.callbacks = callbacks;
                this.callback = callback;
            }

            /// <summary>
            /// The operation must be a SerializableOperation, or the cast throws. Its file is
            /// handed to the indexer callback, and the result is always true.
            /// </summary>
            public bool invoke(object operation)
            {
                callback.index(((SerializableOperation)operation).file, submitter, callbacks);
                return true;
            }
        }
    }
}
