// The overlay badge for a file's sync state.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.sync.option;
using ch.renrinix.mountainduck.sync.queue;

namespace ch.renrinix.mountainduck.fs.badge
{
    public class DefaultFileOverlayIconService : FileOverlayIconService
    {
        private readonly SyncQueue queue;
        private readonly SyncOption option;

        public DefaultFileOverlayIconService(SyncQueue queue, SyncOption option)
        {
            this.queue = queue;
            this.option = option;
        }

        /// <summary>
        /// A null status gives the badge "synced"; otherwise the badge is the state's enum name.
        /// FileIconService parses that name back into a SyncState.
        /// </summary>
        public FileOverlayIconService.Badge getBadge(Path file, FileStatusService.Status status) => new FileOverlayIconService.Badge(status?.getState().name() ?? "synced");
    }
}
