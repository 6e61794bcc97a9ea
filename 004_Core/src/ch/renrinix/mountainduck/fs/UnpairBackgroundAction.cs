using ch.cyberduck.core;
using ch.cyberduck.core.threading;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// Removes the sync data kept for a bookmark (metadata, history, change queue), so the next mount starts unpaired.
    /// </summary>
    public class UnpairBackgroundAction : BackgroundAction
    {
        private readonly Host bookmark;

        public UnpairBackgroundAction(Host bookmark)
        {
            this.bookmark = bookmark;
        }

        public object call()
        {
            ch.renrinix.mountainduck.sync.queue.SyncQueue.directory(bookmark).delete();
            return bookmark;
        }
    }
}
