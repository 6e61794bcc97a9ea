// File operations that hand every call on to other operations; subclasses change the calls they need to.
using ch.cyberduck.core;
using ch.cyberduck.core.features;
using ch.cyberduck.core.local;
using ch.cyberduck.core.io;
using ch.cyberduck.core.transfer;
using ch.renrinix.mountainduck.fs.badge;
using ch.renrinix.mountainduck.indexer;
using ch.renrinix.mountainduck.sync;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.history;
using ch.renrinix.mountainduck.sync.metadata;
using ch.renrinix.mountainduck.sync.queue;
using java.util;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// Wraps another FilesystemOperations. Every member except open(workdir, mountpoint) and the
    /// two one-argument shortcuts passes its arguments to proxy and returns the result unchanged. A
    /// subclass overrides only the calls it changes and calls base to keep the forwarding, as
    /// VolumeIconServiceFilesystemOperations does for open and close.
    /// </summary>
    public class ProxyFilesystemOperations : FilesystemOperations
    {
        /// <summary>
        /// Set once in the constructor and never null-checked, so a null proxy fails on the first
        /// call.
        /// </summary>
        private readonly FilesystemOperations proxy;

        public ProxyFilesystemOperations(FilesystemOperations proxy)
        {
            this.proxy = proxy;
        }

        /// <summary>
        /// Returns this instead of what proxy.open returns, so a caller holding the result keeps
        /// calling through the wrapper and its overrides. The inner result is dropped.
        /// </summary>
        public virtual FilesystemCallbacks open(Path workdir, Local mountpoint)
        {
            proxy.open(workdir, mountpoint);
            return this;
        }

        public virtual Path getWorkdir() => proxy.getWorkdir();

        public virtual Local getMountpoint() => proxy.getMountpoint();

        public virtual Host getHost() => proxy.getHost();

        public virtual FilesystemSessionPool getPool() => proxy.getPool();

        public virtual ConnectMode getMode() => proxy.getMode();

        public virtual Filesystem.State getMountStatus() => proxy.getMountStatus();

        public virtual PathFilenameComposer getComposer() => proxy.getComposer();

        public virtual FilesystemDirectoryGenerations getGenerations() => proxy.getGenerations();

        /// <summary>
        /// Feature lookups are not intercepted; a subclass that supplies its own feature must
        /// override this.
        /// </summary>
        public virtual object getFeature(java.lang.Class type) => proxy.getFeature(type);

        public virtual Path find(Path directory, string filename) => proxy.find(directory, filename);

        public virtual Path find(Path directory, string filename, FilesystemCallbacks.Flags flags) => proxy.find(directory, filename, flags);

        public virtual FilesystemListProgressListener list(Path directory, FilesystemListProgressListener listener) => proxy.list(directory, listener);

        public virtual PathAttributes getattr(Path file, FilesystemCallbacks.Flags flags) => proxy.getattr(file, flags);

        public virtual bool setattr(Path file, java.lang.Long ctime, java.lang.Long mtime, java.lang.Long atime) => proxy.setattr(file, ctime, mtime, atime);

        public virtual object mkdir(Path directory) => proxy.mkdir(directory);

        public virtual object touch(Path file) => proxy.touch(file);

        public virtual Set delete(Path file, bool recursive) => proxy.delete(file, recursive);

        public virtual Map rename(Path file, Path target) => proxy.rename(file, target);

        /// <summary>
        /// Opens one file; open(workdir, mountpoint) above is the call that starts the mount.
        /// </summary>
        public virtual void open(Path file, EnumSet flags, java.lang.Long allocate, Application application) => proxy.open(file, flags, allocate, application);

        public virtual bool contains(Path file, FilesystemCallbacks.Mode mode) => proxy.contains(file, mode);

        /// <summary>
        /// read takes offset before length, while write below takes length before offset. Overrides
        /// must keep each order, or bytes land at the wrong position.
        /// </summary>
        public virtual int read(Path file, byte[] buffer, long offset, int length) => proxy.read(file, buffer, offset, length);

        public virtual int write(Path file, byte[] buffer, int length, long offset) => proxy.write(file, buffer, length, offset);

        public virtual void truncate(Path file, long size) => proxy.truncate(file, size);

        public virtual TransferStatus close(Path file, FilesystemCallbacks.Mode flags, Application application) => proxy.close(file, flags, application);

        /// <summary>
        /// The two per-file close overloads forward separately, so overriding one leaves the other
        /// unchanged.
        /// </summary>
        public virtual TransferStatus close(Path file, FilesystemCallbacks.Mode flags, Application application, bool releaseLock) => proxy.close(file, flags, application, releaseLock);

        /// <summary>
        /// Closes the whole operations object, not one file. A subclass that sets up state in open
        /// undoes it here, around the call to base.
        /// </summary>
        public virtual void close() => proxy.close();

        public virtual Quota.Space quota(Path workdir, FilesystemCallbacks.Flags flags) => proxy.quota(workdir, flags);

        public virtual void monitor(Path directory, bool enable) => proxy.monitor(directory, enable);

        public virtual java.util.concurrent.Future pause(Filesystem.Pause cause) => proxy.pause(cause);

        public virtual java.util.concurrent.Future resume(Filesystem.Resume cause) => proxy.resume(cause);
        /// <summary>
        /// This write overload sends a whole local file with progress, cancelation and listener; it
        /// is separate from the byte-buffer write above.
        /// </summary>
        public virtual void write(Path remote, Local local, Application application, StreamProgress progress, StreamCancelation cancelation, StreamListener listener) => proxy.write(remote, local, application, progress, cancelation, listener);

        public virtual MetadataService getMetadataService() => proxy.getMetadataService();

        public virtual FileHistory getHistory() => proxy.getHistory();

        public virtual DirectoryIndexer getIndexer() => proxy.getIndexer();

        public virtual FileidMapper getFileidMapper() => proxy.getFileidMapper();

        public virtual FileOverlayIconService.Badge getBadge(Path file, FileStatusService.Status status) => proxy.getBadge(file, status);

        public virtual FileStatusService.Status getStatus(Path file, EnumSet flags) => proxy.getStatus(file, flags);

        /// <summary>
        /// Not virtual; it calls the virtual two-argument overload with null flags, so overriding
        /// getStatus(file, flags) also changes this shortcut.
        /// </summary>
        public FileStatusService.Status getStatus(Path file) => getStatus(file, null);

        /// <summary>
        /// Same pattern: asks the overridable getattr overload for Flags.offline attributes.
        /// </summary>
        public PathAttributes getattr(Path file) => getattr(file, FilesystemCallbacks.Flags.offline);

        public virtual SyncQueue.Listener getListener() => proxy.getListener();

        public virtual SyncQueue getQueue() => proxy.getQueue();

        public virtual CacheCallbacks getCacheCallbacks() => proxy.getCacheCallbacks();

        public virtual SyncOperations getSyncOperations() => proxy.getSyncOperations();

        /// <summary>
        /// The @ prefix only escapes the C# keyword lock; the call forwards like the others.
        /// </summary>
        public virtual string @lock(Path file) => proxy.@lock(file);

        public virtual void unlock(Path file) => proxy.unlock(file);

        public virtual string getLock(Path file) => proxy.getLock(file);

        public virtual Path reverse(object id) => proxy.reverse(id);

        public virtual void invalidate(Path file) => proxy.invalidate(file);
    }
}
