// Hands every sync step on to other sync operations; subclasses change the steps they need to.
using ch.cyberduck.core;
using ch.cyberduck.core.local;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.sync
{
    /// <summary>
    /// Subclasses form a chain: each overrides some steps and calls base, which forwards to proxy,
    /// until an operations object that is not a proxy performs the step.
    /// </summary>
    public class ProxySyncOperations : SyncOperations
    {
        /// <summary>
        /// The next operations in the chain. The overrides shown reach it through base rather than
        /// directly.
        /// </summary>
        protected readonly SyncOperations proxy;

        public ProxySyncOperations(SyncOperations proxy)
        {
            this.proxy = proxy;
        }

        /// <summary>
        /// Every method is virtual and forwards its arguments unchanged.
        /// </summary>
        public virtual void write(Local local, Path file, Application application) => proxy.write(local, file, application);

        public virtual void read(Local local, Path file) => proxy.read(local, file);

        public virtual void mkdir(Local local, Path directory) => proxy.mkdir(local, directory);

        public virtual void delete(Local local, Path file, FileStatusService.Status status) => proxy.delete(local, file, status);

        public virtual void rename(Local local, Local target, Path file, Path renamed, FileStatusService.Status status) => proxy.rename(local, target, file, renamed, status);

        public virtual void timestamp(Local local, Path file, java.lang.Long ctime, java.lang.Long mtime, java.lang.Long atime) => proxy.timestamp(local, file, ctime, mtime, atime);

        public virtual void unlock(Local local, Path file, string lockId) => proxy.unlock(local, file, lockId);
    }
}
