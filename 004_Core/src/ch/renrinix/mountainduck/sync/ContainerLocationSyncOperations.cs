// Sync steps for a storage whose files live in containers (buckets): steps on the top level itself are refused.
using ch.cyberduck.core;
using ch.cyberduck.core.local;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.sync
{
    public class ContainerLocationSyncOperations : ProxySyncOperations
    {
        private readonly Controller controller;
        private readonly FilesystemSessionPool pool;

        public ContainerLocationSyncOperations(Controller controller, SyncOperations proxy, FilesystemSessionPool pool) : base(proxy)
        {
            this.controller = controller;
            this.pool = pool;
        }

        public override void delete(Local local, Path file, FileStatusService.Status status)
        {
            if (file.isRoot()) throw new SyncOperationCanceledException("Refuse to delete the root folder");
            base.delete(local, file, status);
        }
    }
}
