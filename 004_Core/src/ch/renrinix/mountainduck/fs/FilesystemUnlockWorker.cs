// Releases a server-side lock on a file that still exists; the lock id released, or null.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    public class FilesystemUnlockWorker : SessionWorker
    {
        private readonly Find find;
        private readonly java.util.Set files;
        private readonly Path file;
        private readonly string id;

        public FilesystemUnlockWorker(Find find, java.util.Set files, Path file, string id)
        {
            this.find = find;
            this.files = files;
            this.file = file;
            this.id = id;
        }

        public object run(Session session)
        {
            // Returns null without unlocking when find says the file is gone or the session has no
            // Lock feature.
            if (!find.find(file) || session.getFeature(typeof(ch.cyberduck.core.features.Lock)) is not ch.cyberduck.core.features.Lock l)
            {
                return null;
            }
            l.unlock(file, id);
            // Returns the id passed in at construction.
            return id;
        }

        /// <summary>
        /// Existence check supplied by the caller; it runs before the Lock feature is looked up.
        /// </summary>
        public interface Find
        {
            bool find(Path file);
        }
    }
}
