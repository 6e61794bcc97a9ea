// The file operations of a mounted bookmark, acting on the remote storage through the session pool.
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
using java.lang;
using java.util;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// Everything a mount exposes: the file calls a driver makes, plus the session pool, sync
    /// queue, indexer, history, metadata, badges and locking of the bookmark.
    /// </summary>
    public interface FilesystemOperations : FilesystemCallbacks, WorkdirRetrieval
    {
        FilesystemCallbacks open(Path workdir, Local mountpoint);

        /// <summary>
        /// FilesystemMountResolver reads getWorkdir and getMountpoint to map remote files to local
        /// items.
        /// </summary>
        Path getWorkdir();

        Local getMountpoint();

        Host getHost();

        FilesystemSessionPool getPool();

        ConnectMode getMode();

        Filesystem.State getMountStatus();

        PathFilenameComposer getComposer();

        FilesystemDirectoryGenerations getGenerations();

        object getFeature(Class type);

        Path find(Path directory, string filename);

        /// <summary>
        /// This overload passes an online or offline flag with the lookup.
        /// </summary>
        Path find(Path directory, string filename, Flags flags);

        /// <summary>
        /// Listing entries are delivered through the listener's chunk and finish calls;
        /// LockingFilesystemListProgressListener can wrap it to hold the folder lock per chunk.
        /// </summary>
        FilesystemListProgressListener list(Path directory, FilesystemListProgressListener listener);

        PathAttributes getattr(Path file, Flags flags);

        bool setattr(Path file, Long ctime, Long mtime, Long atime);

        object mkdir(Path directory);

        object touch(Path file);

        Set delete(Path file, bool recursive);

        Map rename(Path file, Path target);

        void open(Path file, EnumSet flags, Long allocate, Application application);

        bool contains(Path file, Mode mode);

        /// <summary>
        /// read takes offset before length while write takes length before offset; mind the order
        /// when calling.
        /// </summary>
        int read(Path file, byte[] buffer, long offset, int length);

        int write(Path file, byte[] buffer, int length, long offset);

        void truncate(Path file, long size);

        TransferStatus close(Path file, Mode flags, Application application);

        TransferStatus close(Path file, Mode flags, Application application, bool releaseLock);

        /// <summary>
        /// This close takes no file, unlike the two per-file overloads above.
        /// </summary>
        void close();

        Quota.Space quota(Path workdir, Flags flags);

        void monitor(Path directory, bool enable);

        java.util.concurrent.Future pause(Filesystem.Pause cause);

        java.util.concurrent.Future resume(Filesystem.Resume cause);
        void write(Path remote, Local local, Application application, StreamProgress progress, StreamCancelation cancelation, StreamListener listener);

        MetadataService getMetadataService();

        FileHistory getHistory();

        DirectoryIndexer getIndexer();

        FileidMapper getFileidMapper();

        FileOverlayIconService.Badge getBadge(Path file, FileStatusService.Status status);

        FileStatusService.Status getStatus(Path file, EnumSet flags);

        SyncQueue.Listener getListener();

        SyncQueue getQueue();

        CacheCallbacks getCacheCallbacks();

        SyncOperations getSyncOperations();

        /// <summary>
        /// Locks are identified by strings; FilesystemLockWorker and FilesystemUnlockWorker are the
        /// session workers that take and release server-side locks on a file.
        /// </summary>
        string @lock(Path file);

        void unlock(Path file);

        string getLock(Path file);

        /// <summary>
        /// Takes a file id object and returns its Path, as FileidMapper.reverse does.
        /// </summary>
        Path reverse(object id);

        void invalidate(Path file);
    }
}
