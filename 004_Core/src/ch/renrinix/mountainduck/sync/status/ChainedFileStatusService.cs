// The first state other than synced among the chained services, else synced.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.sync.status
{
    public class ChainedFileStatusService : FileStatusService
    {
        /// <summary>
        /// Asked in array order; an empty chain answers synced for every file.
        /// </summary>
        private readonly FileStatusService[] chain;

        public ChainedFileStatusService(params FileStatusService[] chain)
        {
            this.chain = chain;
        }

        /// <summary>
        /// Hands null flags on to each service in the chain.
        /// </summary>
        public FileStatusService.Status getStatus(Path file) => getStatus(file, null);

        public FileStatusService.Status getStatus(Path file, java.util.EnumSet flags)
        {
            foreach (var service in chain)
            {
                var status = service.getStatus(file, flags);
                // Returns at the first state other than synced, so later services are not asked
                // and the order decides which state wins: with ErrorStatusService ahead of
                // WriteInProgressStatusService, a file with both entries shows error.
                if (status.getState() != FileStatusService.SyncState.synced) return status;
            }
            return new FileStatusService.Status(FileStatusService.SyncState.synced);
        }
    }
}
