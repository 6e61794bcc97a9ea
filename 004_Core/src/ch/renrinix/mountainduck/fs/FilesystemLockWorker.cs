// Obtains a server-side lock on a file; the lock id, or null where the storage has no locking.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    public class FilesystemLockWorker : SessionWorker
    {
        private readonly java.util.Set files;
        private readonly Path file;

        public FilesystemLockWorker(java.util.Set files, Path file)
        {
            this.files = files;
            this.file = file;
        }

        public object run(Session session) => session.getFeature(typeof(ch.cyberduck.core.features.Lock)) is ch.cyberduck.core.features.Lock l ? l.@lock(file) : null;
    }
}
