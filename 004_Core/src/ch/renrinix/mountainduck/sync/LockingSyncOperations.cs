// Holds the lock of the remote file while a sync step runs on it.
using ch.cyberduck.core;
using ch.cyberduck.core.local;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.@lock;

namespace ch.renrinix.mountainduck.sync
{
    /// <summary>
    /// Timestamp and unlock are not wrapped, so they run without taking the path lock.
    /// </summary>
    public class LockingSyncOperations : ProxySyncOperations
    {
        private readonly PathLock @lock;

        public LockingSyncOperations(SyncOperations proxy, PathLock @lock) : base(proxy)
        {
            this.@lock = @lock;
        }

        /// <summary>
        /// Takes the path lock, runs the step, and releases the lock in finally, so a failing step
        /// still unlocks. If taking the lock itself throws, unlock is not called.
        /// </summary>
        private void Locked(Path file, global::System.Action action)
        {
            @lock.@lock(file);
            try
            {
                action();
            }
            finally
            {
                @lock.unlock(file);
            }
        }

        public override void write(Local local, Path file, Application application) => Locked(file, () => base.write(local, file, application));

        public override void read(Local local, Path file) => Locked(file, () => base.read(local, file));

        /// <summary>
        /// A folder creation locks the folder's own path.
        /// </summary>
        public override void mkdir(Local local, Path directory) => Locked(directory, () => base.mkdir(local, directory));

        public override void delete(Local local, Path file, FileStatusService.Status status) => Locked(file, () => base.delete(local, file, status));

        /// <summary>
        /// Rename locks only the source path; the renamed target path is not locked.
        /// </summary>
        public override void rename(Local local, Local target, Path file, Path renamed, FileStatusService.Status status) => Locked(file, () => base.rename(local, target, file, renamed, status));
    }
}
