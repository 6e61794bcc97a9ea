// Runs queued sync operations in order on one background thread. A failed operation is marked in the metadata (error) and tried again after
// the retry delay, up to the retry count; the listener hears of each outcome and the history keeps it. While paused nothing runs. The queue
// reports running only while it has operations to run, else stopped (also once closed).
using System.Collections.Generic;
using System.Threading;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.history;
using ch.renrinix.mountainduck.sync.metadata;
using com.dd.plist;
using org.apache.logging.log4j;

namespace ch.renrinix.mountainduck.sync.queue
{
    /// <summary>
    /// One lock on the pending list guards status, current, pending and worker, and the worker
    /// waits and is woken on that same list. Because of this, every change that can let the worker
    /// proceed pulses the list.
    /// </summary>
    public class DefaultSyncQueue : SyncQueue
    {
        private static readonly Logger Log = LogManager.getLogger(typeof(DefaultSyncQueue).FullName);

        private readonly SyncOperations executor;
        private readonly MetadataService metadata;
        private readonly FileHistory history;
        private readonly SyncQueue.Listener listener;
        /// <summary>
        /// Due is an epoch time in milliseconds. Added operations get 0, so they are due at once. A
        /// retried one gets the current time plus the retry delay and is skipped until that time
        /// has passed.
        /// </summary>
        private readonly LinkedList<(SerializableOperation Operation, long Due)> pending = new LinkedList<(SerializableOperation, long)>();
        private SyncQueue.Status status = SyncQueue.Status.stopped;
        /// <summary>
        /// The operation the worker is running. It is set when the operation is taken from pending
        /// and cleared in Done or in the catch for the vanished write, so that getStatus and list
        /// still count it while it runs.
        /// </summary>
        private SerializableOperation current;
        /// <summary>
        /// The last status passed to the listener. The worker reads it without taking the lock so
        /// that it does not report running again before every operation.
        /// </summary>
        private volatile SyncQueue.Status reported;
        private Thread worker;

        public DefaultSyncQueue(SyncOperations executor, MetadataService metadata, FileHistory history, SyncQueue.Listener listener)
        {
            this.executor = executor;
            this.metadata = metadata;
            this.history = history;
            this.listener = listener;
        }

        public void open()
        {
            lock (pending)
            {
                // A second open call while the worker exists changes nothing and returns before
                // reporting.
                if (worker != null) return;
                // The paused preference decides whether a freshly opened queue starts paused or
                // running.
                status = PreferencesFactory.get().getBoolean("fs.sync.queue.paused") ? SyncQueue.Status.paused : SyncQueue.Status.running;
                worker = new Thread(Run) { IsBackground = true, Name = "syncqueue" };
                worker.Start();
            }
            // getStatus already turns a running queue with nothing to do into stopped, so an empty
            // queue reports stopped right after open.
            Report(getStatus());
        }

        public void close()
        {
            lock (pending)
            {
                // Setting stopped, dropping everything pending and pulsing makes a waiting worker
                // return at its next check. An operation already executing is not interrupted.
                status = SyncQueue.Status.stopped;
                pending.Clear();
                Monitor.PulseAll(pending);
            }
            // Waits at most two seconds for the worker. Clearing the field lets a later open start
            // a new thread.
            worker?.Join(2000);
            worker = null;
        }

        public void add(SerializableOperation operation)
        {
            lock (pending)
            {
                // A Due of 0 is always at or before the current time, so a new operation can run
                // ahead of earlier retries that are still waiting for their delay.
                pending.AddLast((operation, 0));
                Monitor.PulseAll(pending);
            }
        }

        public SyncQueue.Status getStatus()
        {
            lock (pending)
            {
                // For example, a running queue with no current operation and an empty pending list
                // reports stopped, while a paused queue reports paused even when it is empty.
                return status == SyncQueue.Status.running && current == null && pending.Count == 0 ? SyncQueue.Status.stopped : status;
            }
        }

        /// <summary>
        /// The operations waiting or running, with the bytes the uploads among them send.
        /// </summary>
        public SyncQueue.Stats getStats()
        {
            // Files counts every waiting or running operation. Bytes adds the current on-disk
            // length of the local file for each write whose file still exists.
            long files = 0, bytes = 0;
            foreach (var op in Operations())
            {
                files++;
                if (op.operation == Operation.write && global::System.IO.File.Exists(op.local.getAbsolute())) bytes += new global::System.IO.FileInfo(op.local.getAbsolute()).Length;
            }
            return new SyncQueue.Stats(files, bytes);
        }

        public java.util.List list()
        {
            var result = new java.util.ArrayList();
            foreach (var op in Operations()) result.add(Item(op, null));
            return result;
        }

        /// <summary>
        /// Copies the list under the lock so that callers can iterate while the worker changes
        /// pending. The running operation comes first.
        /// </summary>
        private List<SerializableOperation> Operations()
        {
            lock (pending)
            {
                var operations = new List<SerializableOperation>();
                if (current != null) operations.Add(current);
                foreach (var entry in pending) operations.Add(entry.Operation);
                return operations;
            }
        }

        /// <summary>
        /// Uses the rename target where one is set and stamps the item with the current time. Reads
        /// count as remote changes and all other kinds as local ones.
        /// </summary>
        private static FileHistory.Item Item(SerializableOperation op, ch.cyberduck.core.exception.BackgroundException failure) =>
            new FileHistory.Item(op.target ?? op.file, op.targetLocal ?? op.local, java.lang.System.currentTimeMillis(), op.operation,
                op.operation == Operation.read ? FileHistory.Item.Origin.remote : FileHistory.Item.Origin.local,
                op.application ?? ch.cyberduck.core.local.Application.notfound, failure);

        /// <summary>
        /// The cause is not looked at; any filesystem pause sets the plain paused status.
        /// </summary>
        public java.util.concurrent.Future pause(Filesystem.Pause cause) => pause(SyncQueue.Status.paused);

        /// <summary>
        /// Any status can be set here, including paused_connection. The worker runs operations only
        /// in the running status and returns from its loop once the status is stopped.
        /// </summary>
        public java.util.concurrent.Future pause(SyncQueue.Status paused)
        {
            lock (pending)
            {
                status = paused;
            }
            Report(paused);
            // The change takes effect under the lock before this returns, so the future is already
            // complete.
            return java.util.concurrent.CompletableFuture.completedFuture(paused);
        }

        public java.util.concurrent.Future resume(Filesystem.Resume cause)
        {
            lock (pending)
            {
                status = SyncQueue.Status.running;
                Monitor.PulseAll(pending);
            }
            // Reports running when there is work to do, else stopped, through the same rule as
            // getStatus.
            var running = getStatus();
            Report(running);
            return java.util.concurrent.CompletableFuture.completedFuture(running);
        }

        private void Run()
        {
            var preferences = PreferencesFactory.get();
            while (true)
            {
                SerializableOperation next;
                lock (pending)
                {
                    while (true)
                    {
                        // The status is checked on every wake-up, so close ends the thread even
                        // while it waits for a due retry.
                        if (status == SyncQueue.Status.stopped) return;
                        var now = java.lang.System.currentTimeMillis();
                        // Walks from the head to the first entry whose due time has passed, which
                        // keeps order among due entries while skipping retries that are still
                        // waiting.
                        var node = pending.First;
                        while (node != null && node.Value.Due > now) node = node.Next;
                        if (status == SyncQueue.Status.running && node != null)
                        {
                            next = current = node.Value.Operation;
                            pending.Remove(node);
                            break;
                        }
                        // With entries pending but none runnable, because they are not yet due or
                        // the queue is paused, the worker polls every 100 ms to catch due times.
                        // With nothing pending it sleeps until pulsed.
                        Monitor.Wait(pending, pending.Count > 0 ? 100 : Timeout.Infinite);
                    }
                }
                // Reported once when work starts after an idle period, not for each operation.
                if (reported != SyncQueue.Status.running) Report(SyncQueue.Status.running);
                try
                {
                    Execute(next);
                    // A success clears any earlier error mark. That mark is what
                    // FailFastQueueReadSubmitter checks before queueing a download again.
                    metadata.delete(next.file, MetadataStorage.Key.error);
                    Done(next, null);
                    Notify(next, FileStatusService.SyncState.synced);
                }
                // A file saved and removed before its upload ran, found neither at its path nor by its alias, has nothing to upload: the
                // write leaves the queue, its delete is what the history keeps.
                catch (global::System.Exception) when (next.operation == Operation.write && !next.local.exists())
                {
                    lock (pending) current = null;
                }
                catch (global::System.Exception e)
                {
                    Log.warn($"Failure running {next}", e);
                    var failure = new NSDictionary();
                    failure.put(MetadataStorage.Key.error.name(), e.Message ?? e.GetType().Name);
                    metadata.write(next.file, MetadataStorage.Key.error, failure);
                    // The attempt count lives on the operation itself. With a retry count of 3,
                    // the first and second failures queue it again, while the third failure
                    // (attempts reaching 3) drops it.
                    var retry = ++next.attempts < preferences.getInteger("fs.sync.queue.retry.count");
                    lock (pending)
                    {
                        // Queued at the tail with its due time set to now plus the retry delay in
                        // milliseconds.
                        if (retry) pending.AddLast((next, java.lang.System.currentTimeMillis() + preferences.getLong("fs.sync.queue.retry.ms")));
                    }
                    // The history and listener get a BackgroundException; other exceptions are
                    // wrapped in one.
                    Done(next, e as ch.cyberduck.core.exception.BackgroundException ?? new ch.cyberduck.core.exception.BackgroundException(e));
                    Notify(next, FileStatusService.SyncState.error);
                }
                // Once the last operation has finished and nothing is left, listeners hear
                // stopped.
                if (getStatus() == SyncQueue.Status.stopped) Report(SyncQueue.Status.stopped);
            }
        }

        // The operation leaves the queue (a failed one is queued again first) and goes into the history; downloads are kept by the cache
        // callbacks, timestamps and unlocks are no transfers.
        private void Done(SerializableOperation op, ch.cyberduck.core.exception.BackgroundException failure)
        {
            lock (pending)
            {
                current = null;
            }
            if (op.operation == Operation.write || op.operation == Operation.mkdir || op.operation == Operation.delete || op.operation == Operation.rename)
            {
                history?.add(Item(op, failure));
            }
        }

        private void Execute(SerializableOperation op)
        {
            // Dispatches on the ordinal, which matches the __Enum member order in Operation. Kinds
            // with no case here (list, copy, lock, exclude) run nothing and go on to the success
            // path in Run.
            switch ((Operation.__Enum)op.operation.ordinal())
            {
                case Operation.__Enum.write:
                    executor.write(op.local, op.file, op.application ?? ch.cyberduck.core.local.Application.notfound);
                    break;
                case Operation.__Enum.read:
                    executor.read(op.local, op.file);
                    break;
                case Operation.__Enum.mkdir:
                    executor.mkdir(op.local, op.file);
                    break;
                case Operation.__Enum.delete:
                    executor.delete(op.local, op.file, op.status);
                    break;
                case Operation.__Enum.rename:
                    executor.rename(op.local, op.targetLocal, op.file, op.target, op.status);
                    break;
                case Operation.__Enum.timestamp:
                    executor.timestamp(op.local, op.file, op.ctime, op.mtime, op.atime);
                    break;
                case Operation.__Enum.unlock:
                    executor.unlock(op.local, op.file, op.lockId);
                    break;
            }
        }

        /// <summary>
        /// Records the status before calling the listener, so that Run's check against reported
        /// sees the change.
        /// </summary>
        private void Report(SyncQueue.Status status)
        {
            reported = status;
            listener?.queueStatusChanged(status);
        }

        private void Notify(SerializableOperation op, FileStatusService.SyncState state)
        {
            var files = new java.util.HashSet();
            files.add(op.target ?? op.file);
            // A listener failure is only logged, so the worker thread keeps running and the
            // operation's outcome stays as recorded.
            try
            {
                listener?.fileStatusChanged(files, op.operation, new FileStatusService.Status(state));
            }
            catch (global::System.Exception e)
            {
                Log.warn($"Failure notifying status of {op}", e);
            }
        }
    }
}
