// The Explorer overlay badges of files.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs.badge
{
    public interface FileOverlayIconService
    {
        Badge getBadge(Path file, FileStatusService.Status status);

        /// <summary>
        /// A badge is only a name returned by ToString. FileIconService passes it to
        /// SyncState.valueOf, so names must match those constants.
        /// </summary>
        public class Badge
        {
            private readonly string name;

            public Badge(string name)
            {
                this.name = name;
            }

            public override string ToString() => name;
        }
    }
}
