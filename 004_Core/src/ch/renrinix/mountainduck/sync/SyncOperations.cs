// The sync steps run for the files of a sync folder: each names the local item and the remote file.
using ch.cyberduck.core;
using ch.cyberduck.core.local;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.sync
{
    public interface SyncOperations
    {
        void write(Local local, Path file, Application application);

        void read(Local local, Path file);

        void mkdir(Local local, Path directory);

        void delete(Local local, Path file, FileStatusService.Status status);

        void rename(Local local, Local target, Path file, Path renamed, FileStatusService.Status status);

        void timestamp(Local local, Path file, java.lang.Long ctime, java.lang.Long mtime, java.lang.Long atime);

        void unlock(Local local, Path file, string lockId);
    }
}
