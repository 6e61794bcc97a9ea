// File operations that hand every call on to other operations; subclasses change the calls they need to.
using ch.cyberduck.core;
using ch.cyberduck.core.features;
using ch.cyberduck.core.local;
using ch.cyberduck.core.transfer;
using java.util;

namespace ch.renrinix.mountainduck.fs
{
    public class ProxyFilesystemOperations : FilesystemOperations
    {
        private readonly FilesystemOperations proxy;

        public ProxyFilesystemOperations(FilesystemOperations proxy)
        {
            this.proxy = proxy;
        }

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

        public virtual void open(Path file, EnumSet flags, java.lang.Long allocate, Application application) => proxy.open(file, flags, allocate, application);

        public virtual bool contains(Path file, FilesystemCallbacks.Mode mode) => proxy.contains(file, mode);

        public virtual int read(Path file, byte[] buffer, long offset, int length) => proxy.read(file, buffer, offset, length);

        public virtual int write(Path file, byte[] buffer, int length, long offset) => proxy.write(file, buffer, length, offset);

        public virtual void truncate(Path file, long size) => proxy.truncate(file, size);

        public virtual TransferStatus close(Path file, FilesystemCallbacks.Mode flags, Application application) => proxy.close(file, flags, application);

        public virtual TransferStatus close(Path file, FilesystemCallbacks.Mode flags, Application application, bool releaseLock) => proxy.close(file, flags, application, releaseLock);

        public virtual void close() => proxy.close();

        public virtual Quota.Space quota(Path workdir, FilesystemCallbacks.Flags flags) => proxy.quota(workdir, flags);

        public virtual void monitor(Path directory, bool enable) => proxy.monitor(directory, enable);

        public virtual java.util.concurrent.Future pause(Filesystem.Pause cause) => proxy.pause(cause);

        public virtual java.util.concurrent.Future resume(Filesystem.Resume cause) => proxy.resume(cause);
    }
}
