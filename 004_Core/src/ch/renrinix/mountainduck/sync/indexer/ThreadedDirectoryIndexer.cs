// Indexes folders on a background worker, one at a time in the order asked; cache() still runs on the caller's thread. Its stats count the
// folders asked for and not yet indexed.
using System.Collections.Concurrent;
using System.Threading;
using ch.cyberduck.core;
using ch.cyberduck.core.threading;
using ch.renrinix.mountainduck.indexer;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.queue;
using org.apache.logging.log4j;
using ThreadPool = ch.cyberduck.core.threading.ThreadPool;

namespace ch.renrinix.mountainduck.sync.indexer
{
    public class ThreadedDirectoryIndexer : ProxyDirectoryIndexer
    {
        private static readonly Logger Log = LogManager.getLogger(typeof(ThreadedDirectoryIndexer).FullName);
        /// <summary>
        /// Unbounded FIFO queue of index calls; the single worker takes them in the order they were
        /// added.
        /// </summary>
        private readonly BlockingCollection<global::System.Action> work = new BlockingCollection<global::System.Action>();
        /// <summary>
        /// Background thread, so it does not keep the process alive at exit.
        /// </summary>
        private readonly Thread worker;
        /// <summary>
        /// Count of queued or running index calls, read by getStats; changed only through
        /// Interlocked.
        /// </summary>
        private int waiting;

        public ThreadedDirectoryIndexer(DirectoryIndexer proxy) : base(proxy)
        {
            worker = new Thread(Run) { IsBackground = true, Name = "indexer" };
            worker.Start();
        }

        private void Run()
        {
            try
            {
                // Blocks while the queue is empty, and ends once CompleteAdding has been called
                // and the queue is drained.
                foreach (var action in work.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (global::System.Exception e)
                    {
                        // A failing folder is logged and skipped so the worker keeps serving later
                        // folders.
                        Log.warn("Failure indexing", e);
                    }
                    finally
                    {
                        // In finally so the count drops for failed folders too.
                        Interlocked.Decrement(ref waiting);
                    }
                }
            }
            catch (global::System.ObjectDisposedException)
            {
            }
        }

        public override void index(Path directory, IndexerCallback callback, QueueReadSubmitter submitter, CacheCallbacks callbacks, ReloadService reload, ThreadPool.Priority priority)
        {
            // After shutdown, new requests are dropped silently.
            if (work.IsAddingCompleted) return;
            // Counted before enqueueing so getStats never shows fewer than are queued. For
            // example, three calls while idle give 3, and 2 once the first finishes.
            Interlocked.Increment(ref waiting);
            // base.index calls the wrapped indexer on the worker thread, so this method returns
            // before indexing starts.
            work.Add(() => base.index(directory, callback, submitter, callbacks, reload, priority));
        }

        public override DirectoryIndexer.Stats getStats() => new DirectoryIndexer.Stats(Volatile.Read(ref waiting));

        public override void shutdown()
        {
            // Queued folders still run. base.shutdown then goes down the chain at once, without
            // waiting for them.
            work.CompleteAdding();
            base.shutdown();
        }
    }
}
