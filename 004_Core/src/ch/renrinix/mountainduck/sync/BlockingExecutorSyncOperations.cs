// Runs each sync step against the remote storage on a session of the pool, and updates the cache and metadata after it.
using System.IO;
using ch.cyberduck.core;
using ch.cyberduck.core.features;
using ch.cyberduck.core.io;
using ch.cyberduck.core.local;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.metadata;
using Path = ch.cyberduck.core.Path;

namespace ch.renrinix.mountainduck.sync
{
    /// <summary>
    /// Each step runs synchronously on the calling thread with one pooled session. Metadata is
    /// cleaned up after the remote call returns, and is left untouched if that call throws.
    /// </summary>
    public class BlockingExecutorSyncOperations : SyncOperations
    {
        private readonly Controller controller;
        private readonly FilesystemSessionPool pool;
        private readonly MetadataService metadata;
        private readonly CacheCallbacks callbacks;
        private readonly MountResolver resolver;
        private readonly FilesystemOperations operations;

        public BlockingExecutorSyncOperations(Controller controller, FilesystemSessionPool pool, MetadataService metadata, CacheCallbacks callbacks,
            MountResolver resolver, FilesystemOperations operations)
        {
            this.controller = controller;
            this.pool = pool;
            this.metadata = metadata;
            this.callbacks = callbacks;
            this.resolver = resolver;
            this.operations = operations;
        }

        /// <summary>
        /// Looks up a session feature by type. A session lacking it throws UnsupportedException
        /// instead of returning null, so a step never runs against a missing feature.
        /// </summary>
        private T Feature<T>(Session session) where T : class =>
            session.getFeature(typeof(T)) as T ?? throw new ch.cyberduck.core.exception.UnsupportedException(typeof(T).Name + " not supported");

        /// <summary>
        /// Borrows one session for the action and releases it in finally, so a step that throws
        /// still returns its session to the pool.
        /// </summary>
        private void Run(global::System.Action<Session> action)
        {
            var session = pool.borrow();
            try
            {
                action(session);
            }
            finally
            {
                pool.release(session);
            }
        }

        public void write(Local local, Path file, Application application)
        {
            Run(session =>
            {
                // Opens the local file read-only but shares read, write and delete, so the upload
                // does not block other programs still using the file.
                using (var source = new FileStream(local.getAbsolute(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (var target = Feature<Write>(session).write(file))
                {
                    // Sets the target length to zero before copying, so that no old bytes remain
                    // past the new end.
                    target.SetLength(0);
                    source.CopyTo(target);
                }
                // The size is read from the local disk after the copy and stored on the remote
                // path's attributes.
                file.attributes().setSize(new FileInfo(local.getAbsolute()).Length);
            });
            // The write and placeholder metadata are cleared only after the upload has returned.
            // An exception from Run leaves both entries in place.
            metadata.delete(file, MetadataStorage.Key.write);
            metadata.delete(file, MetadataStorage.Key.placeholder);
        }

        public void read(Local local, Path file)
        {
            // Downloads first into a uniquely named file in the temp folder, so the local item is
            // not touched until the whole content has arrived.
            var temp = LocalFactory.get(global::System.IO.Path.GetTempPath(), global::System.Guid.NewGuid().ToString());
            Run(session =>
            {
                using var source = Feature<Read>(session).read(file);
                using var target = new FileStream(temp.getAbsolute(), FileMode.Create, FileAccess.Write);
                source.CopyTo(target);
            });
            // Hands the downloaded temp file and the local item to the cache callbacks, and only
            // afterwards removes the placeholder metadata.
            callbacks.materialize(file, temp, local);
            metadata.delete(file, MetadataStorage.Key.placeholder);
        }

        public void mkdir(Local local, Path directory) => Run(session => Feature<ch.cyberduck.core.features.Directory>(session).mkdir(directory));

        public void delete(Local local, Path file, FileStatusService.Status status)
        {
            var files = new java.util.ArrayList();
            files.add(file);
            // A file already gone from the remote counts as deleted: NotfoundException is
            // swallowed, while any other failure propagates.
            try
            {
                Run(session => Feature<Delete>(session).delete(files));
            }
            catch (ch.cyberduck.core.exception.NotfoundException)
            {
            }
        }

        public void rename(Local local, Local target, Path file, Path renamed, FileStatusService.Status status)
        {
            Run(session => Feature<Move>(session).move(file, renamed));
            // The rename metadata is keyed by the new path and is removed only after the move has
            // succeeded.
            metadata.delete(renamed, MetadataStorage.Key.rename);
        }

        public void timestamp(Local local, Path file, java.lang.Long ctime, java.lang.Long mtime, java.lang.Long atime)
        {
            // Only the modification time is sent and ctime and atime are ignored. Without an
            // mtime, no session is borrowed at all.
            if (mtime == null) return;
            Run(session => Feature<Timestamp>(session).setTimestamp(file, mtime.longValue()));
        }

        public void unlock(Local local, Path file, string lockId) => Run(session => Feature<Lock>(session).unlock(file, lockId));
    }
}
