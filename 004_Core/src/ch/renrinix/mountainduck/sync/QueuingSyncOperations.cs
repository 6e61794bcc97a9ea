// Turns each sync step into an operation on the sync queue.
using ch.cyberduck.core;
using ch.cyberduck.core.local;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.sync.metadata;
using ch.renrinix.mountainduck.sync.queue;

namespace ch.renrinix.mountainduck.sync
{
    /// <summary>
    /// Implements SyncOperations by deferring every step. Each call only builds a
    /// SerializableOperation tagged with the matching Operation and hands it to queue.add. Any
    /// extra arguments are set on that operation's fields, so whatever later reads the queue has
    /// all it needs to run the step.
    /// </summary>
    public class QueuingSyncOperations : SyncOperations
    {
        private readonly SyncQueue queue;
        private readonly MetadataService metadata;
        private readonly LocalAliasResolver alias;

        public QueuingSyncOperations(SyncQueue queue, MetadataService metadata, LocalAliasResolver alias)
        {
            this.queue = queue;
            this.metadata = metadata;
            this.alias = alias;
        }

        /// <summary>
        /// The application that made the change travels with the queued write through its
        /// application field.
        /// </summary>
        public void write(Local local, Path file, Application application) => queue.add(new SerializableOperation(Operation.write, local, file) { application = application });

        public void read(Local local, Path file) => queue.add(new SerializableOperation(Operation.read, local, file));

        public void mkdir(Local local, Path directory) => queue.add(new SerializableOperation(Operation.mkdir, local, directory));

        /// <summary>
        /// The status is captured when the call is made and stored with the operation. It is not
        /// looked up again when the step runs.
        /// </summary>
        public void delete(Local local, Path file, FileStatusService.Status status) => queue.add(new SerializableOperation(Operation.delete, local, file) { status = status });

        /// <summary>
        /// The operation's own local and file describe the source. The destination goes into
        /// targetLocal and target, so a rename is the one step here that carries two path pairs.
        /// </summary>
        public void rename(Local local, Local target, Path file, Path renamed, FileStatusService.Status status) =>
            queue.add(new SerializableOperation(Operation.rename, local, file) { targetLocal = target, target = renamed, status = status });

        /// <summary>
        /// All three times are boxed Longs and may be null. Each is set on the operation exactly as
        /// given, with no defaulting.
        /// </summary>
        public void timestamp(Local local, Path file, java.lang.Long ctime, java.lang.Long mtime, java.lang.Long atime) =>
            queue.add(new SerializableOperation(Operation.timestamp, local, file) { ctime = ctime, mtime = mtime, atime = atime });

        /// <summary>
        /// The lock id is stored so that the queued unlock can name the lock it releases.
        /// </summary>
        public void unlock(Local local, Path file, string lockId) => queue.add(new SerializableOperation(Operation.unlock, local, file) { lockId = lockId });
    }
}
