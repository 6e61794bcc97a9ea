// Skips sync steps for files whose names the host marks as temporary.
using ch.cyberduck.core;
using ch.cyberduck.core.local;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.metadata;

namespace ch.renrinix.mountainduck.sync
{
    /// <summary>
    /// Filters the two steps that can involve names on the temporary list: write and rename. All
    /// other steps are left to ProxySyncOperations unchanged.
    /// </summary>
    public class TemporaryExcludeSyncOperations : ProxySyncOperations
    {
        private readonly Host bookmark;
        private readonly MetadataService metadata;
        private readonly FilesystemFilenameBlacklist temporary;

        public TemporaryExcludeSyncOperations(SyncOperations proxy, Host bookmark, MetadataService metadata, FilesystemFilenameBlacklist temporary) : base(proxy)
        {
            this.bookmark = bookmark;
            this.metadata = metadata;
            this.temporary = temporary;
        }

        public override void write(Local local, Path file, Application application)
        {
            // A write to a temporary name is dropped outright, with nothing passed on.
            if (temporary.contains(file)) return;
            base.write(local, file, application);
        }

        public override void rename(Local local, Local target, Path file, Path renamed, FileStatusService.Status status)
        {
            // Writes under the temporary name were dropped, so the remote has no source file to
            // rename. The rename is therefore turned into a write of the target local to the
            // renamed path, with Application.notfound.
            if (temporary.contains(file) && !temporary.contains(renamed))
            {
                base.write(target, renamed, Application.notfound);
                return;
            }
            // Renaming to a temporary name is dropped, and that includes a rename from one
            // temporary name to another.
            if (temporary.contains(renamed)) return;
            // Reached only when neither name is on the temporary list.
            base.rename(local, target, file, renamed, status);
        }
    }
}
