// Runs local cache indexing on background workers of the given priority; flush() waits until all queued work is done.
using System.Collections.Concurrent;
using System.Threading;
using ch.cyberduck.core;
using ch.cyberduck.core.threading;
using org.apache.logging.log4j;
using ThreadPool = ch.cyberduck.core.threading.ThreadPool;

namespace ch.renrinix.mountainduck.sync.quota
{
    public class ThreadedLocalCacheIndexer : ProxyLocalCacheIndexer
    {
        private static readonly Logger Log = LogManager.getLogger(typeof(ThreadedLocalCacheIndexer).FullName);
        /// <summary>
        /// Holds the pending jobs that the worker threads take in order.
        /// </summary>
        private readonly BlockingCollection<global::System.Action> work = new BlockingCollection<global::System.Action>();
        /// <summary>
        /// The count of jobs added and not yet finished, guarded by the lock on work. flush waits
        /// on it.
        /// </summary>
        private int running;

        public ThreadedLocalCacheIndexer(LocalCacheIndexer proxy) : this(proxy, new BackgroundActionRegistry(), 1, ThreadPool.Priority.low, "cache")
        {
        }

        public ThreadedLocalCacheIndexer(LocalCacheIndexer proxy, BackgroundActionRegistry registry, int size, ThreadPool.Priority priority, string name) : base(proxy)
        {
            // At least one worker is started even when the size is zero or negative.
            for (int i = 0; i < global::System.Math.Max(1, size); i++)
            {
                new Thread(Run) { IsBackground = true, Name = name + "-" + i, Priority = priority.ToThreadPriority() }.Start();
            }
        }

        private void Run()
        {
            // Blocks until a job arrives. After shutdown, the remaining jobs still run and the
            // loop then ends the thread.
            foreach (var action in work.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (global::System.Exception e)
                {
                    // A failing job is logged, and the worker goes on to the next one.
                    Log.warn("Failure indexing local cache", e);
                }
                finally
                {
                    // Decremented in finally, so a failed job still counts as done and flush is
                    // not left waiting.
                    lock (work)
                    {
                        running--;
                        Monitor.PulseAll(work);
                    }
                }
            }
        }

        public override void index(Path directory, LocalCacheQuotaStrategy strategy, ThreadPool.Priority priority)
        {
            lock (work)
            {
                // Once shut down, index calls return silently and queue nothing.
                if (work.IsAddingCompleted) return;
                // Counted before adding, under the lock that flush uses, so flush never sees zero
                // while a job is queued but not yet taken.
                running++;
                work.Add(() => base.index(directory, strategy, priority));
            }
        }

        /// <summary>
        /// Waits until every job queued so far has run, then flushes the wrapped indexer.
        /// </summary>
        public override void flush()
        {
            lock (work)
            {
                while (running > 0) Monitor.Wait(work);
            }
            base.flush();
        }

        public override void shutdown()
        {
            // Stops new jobs without waiting for the workers to finish the queued ones.
            work.CompleteAdding();
            base.shutdown();
        }
    }
}
