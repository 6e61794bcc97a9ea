// Refuses sync steps the remote storage has no feature for.
using ch.cyberduck.core;
using ch.cyberduck.core.local;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.sync
{
    /// <summary>
    /// Write, read, mkdir and delete are not checked and pass straight to the proxy.
    /// </summary>
    public class FeatureAwareSyncOperations : ProxySyncOperations
    {
        private readonly FilesystemSessionPool pool;
        private readonly FilesystemOperations operations;

        public FeatureAwareSyncOperations(SyncOperations proxy, FilesystemSessionPool pool, FilesystemOperations operations) : base(proxy)
        {
            this.pool = pool;
            this.operations = operations;
        }

        /// <summary>
        /// Asks the filesystem operations, not a session, for the feature. A null lookup cancels
        /// the step before the proxy is called, with SyncOperationCanceledException and a message
        /// such as "Rename not supported".
        /// </summary>
        private void Require(java.lang.Class feature, string step)
        {
            if (operations.getFeature(feature) == null) throw new SyncOperationCanceledException(step + " not supported");
        }

        public override void rename(Local local, Local target, Path file, Path renamed, FileStatusService.Status status)
        {
            // Rename requires the Move feature.
            Require(typeof(ch.cyberduck.core.features.Move), "Rename");
            base.rename(local, target, file, renamed, status);
        }

        public override void timestamp(Local local, Path file, java.lang.Long ctime, java.lang.Long mtime, java.lang.Long atime)
        {
            // The check ignores the timestamp values, so a call with no mtime is also refused when
            // the feature is absent.
            Require(typeof(ch.cyberduck.core.features.Timestamp), "Timestamp");
            base.timestamp(local, file, ctime, mtime, atime);
        }

        public override void unlock(Local local, Path file, string lockId)
        {
            // Unlock requires the Lock feature.
            Require(typeof(ch.cyberduck.core.features.Lock), "Unlock");
            base.unlock(local, file, lockId);
        }
    }
}
