// The file operations of a mounted bookmark, acting on the remote storage through the session pool.
using ch.cyberduck.core;
using ch.cyberduck.core.features;
using ch.cyberduck.core.local;
using ch.cyberduck.core.transfer;
using java.lang;
using java.util;

namespace ch.renrinix.mountainduck.fs
{
    public interface FilesystemOperations : FilesystemCallbacks
    {
        FilesystemCallbacks open(Path workdir, Local mountpoint);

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

        Path find(Path directory, string filename, Flags flags);

        FilesystemListProgressListener list(Path directory, FilesystemListProgressListener listener);

        PathAttributes getattr(Path file, Flags flags);

        bool setattr(Path file, Long ctime, Long mtime, Long atime);

        object mkdir(Path directory);

        object touch(Path file);

        Set delete(Path file, bool recursive);

        Map rename(Path file, Path target);

        void open(Path file, EnumSet flags, Long allocate, Application application);

        bool contains(Path file, Mode mode);

        int read(Path file, byte[] buffer, long offset, int length);

        int write(Path file, byte[] buffer, int length, long offset);

        void truncate(Path file, long size);

        TransferStatus close(Path file, Mode flags, Application application);

        TransferStatus close(Path file, Mode flags, Application application, bool releaseLock);

        void close();

        Quota.Space quota(Path workdir, Flags flags);

        void monitor(Path directory, bool enable);

        java.util.concurrent.Future pause(Filesystem.Pause cause);

        java.util.concurrent.Future resume(Filesystem.Resume cause);
    }
}
