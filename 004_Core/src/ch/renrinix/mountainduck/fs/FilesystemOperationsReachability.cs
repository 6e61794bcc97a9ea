// Whether a mounted bookmark's remote storage answers, checked through the filesystem's session pool while started.
using ch.cyberduck.core;
using ch.cyberduck.core.diagnostics;
using ch.cyberduck.core.exception;

namespace ch.renrinix.mountainduck.fs
{
    public class FilesystemOperationsReachability : Reachability
    {
        private readonly Host bookmark;
        private readonly Filesystem fs;
        /// <summary>
        /// False until start, so every check reports unreachable before start and after stop.
        /// </summary>
        private bool started;

        public FilesystemOperationsReachability(Host bookmark, Filesystem fs)
        {
            this.bookmark = bookmark;
            this.fs = fs;
        }

        public void start() => started = true;

        public void stop() => started = false;

        public bool isReachable(Host host)
        {
            // Only the bookmark given at construction is checked; any other host is reported
            // unreachable without a connection attempt.
            if (!started || !bookmark.Equals(host))
            {
                return false;
            }
            try
            {
                var pool = fs.getOperations().getPool();
                // borrow opens the session when it is not connected, so a check may itself
                // connect; a connection failure is caught below and gives false.
                var session = pool.borrow();
                pool.release(session);
                return session.isConnected();
            }
            catch (BackgroundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs a fresh check on each call: synced when reachable, local otherwise.
        /// </summary>
        public FileStatusService.Status getStatus(Path file) =>
            new FileStatusService.Status(isReachable(bookmark) ? FileStatusService.SyncState.synced : FileStatusService.SyncState.local);
    }
}
