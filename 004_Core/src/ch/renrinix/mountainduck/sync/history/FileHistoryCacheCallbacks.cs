// Records each downloaded file in the file history.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.metadata;

namespace ch.renrinix.mountainduck.sync.history
{
    /// <summary>
    /// Adds a history entry only after a successful materialize from a temporary file. Buffered
    /// materialize passes through unrecorded.
    /// </summary>
    public class FileHistoryCacheCallbacks : ProxyCacheCallbacks
    {
        private readonly Host bookmark;
        private readonly FileHistory history;
        private readonly MetadataService metadata;
        private readonly MountResolver resolver;

        public FileHistoryCacheCallbacks(CacheCallbacks proxy, Host bookmark, FileHistory history, MetadataService metadata, MountResolver resolver) : base(proxy)
        {
            this.bookmark = bookmark;
            this.history = history;
            this.metadata = metadata;
            this.resolver = resolver;
        }

        public override void materialize(Path file, Local temp, Local destination)
        {
            // The history entry is written afterwards, so a materialize that throws leaves no
            // entry.
            base.materialize(file, temp, destination);
            // The entry is recorded as a remote read at the current time, pointing to the
            // destination.
            history.add(file, destination);
        }
    }
}
