// Runs queued sync operations in order on one background thread. A failed operation is marked in the metadata (error) and tried again after
// the retry delay, up to the retry count; the listener hears of each outcome. While paused nothing runs.
using System.Collections.Generic;
using System.Threading;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.metadata;
using com.dd.plist;
using org.apache.logging.log4j;

namespace ch.renrinix.mountainduck.sync.queue
{
    public class DefaultSyncQueue : SyncQueue
    {
        private static readonly Logger Log = LogManager.getLogger(typeof(DefaultSyncQueue).FullName);

        private readonly SyncOperations executor;
        private readonly MetadataService metadata;
        private readonly SyncQueue.Listener listener;
        private readonly LinkedList<(SerializableOperation Operation, long Due)> pending = new LinkedList<(SerializableOperation, long)>();
        private SyncQueue.Status status = SyncQueue.Status.stopped;
        private Thread worker;

        public DefaultSyncQueue(SyncOperations executor, MetadataService metadata, SyncQueue.Listener listener)
        {
            this.executor = executor;
            this.metadata = metadata;
            this.listener = listener;
        }

        public void open()
        {
            lock (pending)
            {
                if (worker != null) return;
                status = PreferencesFactory.get().getBoolean("fs.sync.queue.paused") ? SyncQueue.Status.paused : SyncQueue.Status.running;
                worker = new Thread(Run) { IsBackground = true, Name = "syncqueue" };
                worker.Start();
            }
            listener?.queueStatusChanged(status);
        }

        public void close()
        {
            lock (pending)
            {
                status = SyncQueue.Status.stopped;
                pending.Clear();
                Monitor.PulseAll(pending);
            }
            worker?.Join(2000);
            worker = null;
        }

        public void add(SerializableOperation operation)
        {
            lock (pending)
            {
                pending.AddLast((operation, 0));
                Monitor.PulseAll(pending);
            }
        }

        public SyncQueue.Status getStatus() => status;

        public java.util.concurrent.Future pause(Filesystem.Pause cause) => pause(SyncQueue.Status.paused);

        public java.util.concurrent.Future pause(SyncQueue.Status paused)
        {
            lock (pending)
            {
                status = paused;
            }
            listener?.queueStatusChanged(paused);
            return java.util.concurrent.CompletableFuture.completedFuture(paused);
        }

        public java.util.concurrent.Future resume(Filesystem.Resume cause)
        {
            lock (pending)
            {
                status = SyncQueue.Status.running;
                Monitor.PulseAll(pending);
            }
            listener?.queueStatusChanged(status);
            return java.util.concurrent.CompletableFuture.completedFuture(status);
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
                        if (status == SyncQueue.Status.stopped) return;
                        var now = java.lang.System.currentTimeMillis();
                        var node = pending.First;
                        while (node != null && node.Value.Due > now) node = node.Next;
                        if (status == SyncQueue.Status.running && node != null)
                        {
                            next = node.Value.Operation;
                            pending.Remove(node);
                            break;
                        }
                        Monitor.Wait(pending, pending.Count > 0 ? 100 : Timeout.Infinite);
                    }
                }
                try
                {
                    Execute(next);
                    metadata.delete(next.file, MetadataStorage.Key.error);
                    Notify(next, FileStatusService.SyncState.synced);
                }
                catch (global::System.Exception e)
                {
                    Log.warn($"Failure running {next}", e);
                    var failure = new NSDictionary();
                    failure.put(MetadataStorage.Key.error.name(), e.Message ?? e.GetType().Name);
                    metadata.write(next.file, MetadataStorage.Key.error, failure);
                    Notify(next, FileStatusService.SyncState.error);
                    if (++next.attempts < preferences.getInteger("fs.sync.queue.retry.count"))
                    {
                        lock (pending)
                        {
                            pending.AddLast((next, java.lang.System.currentTimeMillis() + preferences.getLong("fs.sync.queue.retry.ms")));
                        }
                    }
                }
            }
        }

        private void Execute(SerializableOperation op)
        {
            switch ((Operation.__Enum)op.operation.ordinal())
            {
                case Operation.__Enum.write:
                    executor.write(op.local, op.file, ch.cyberduck.core.local.Application.notfound);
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

        private void Notify(SerializableOperation op, FileStatusService.SyncState state)
        {
            var files = new java.util.HashSet();
            files.add(op.target ?? op.file);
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
