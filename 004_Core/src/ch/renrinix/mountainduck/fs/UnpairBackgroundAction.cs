using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.threading;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// Removes the local cache kept for a bookmark, so the next mount starts unpaired.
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
            var cache = PreferencesFactory.get().getProperty("fs.sync.cache.directory");
            if (!string.IsNullOrEmpty(cache))
            {
                LocalFactory.get(cache, bookmark.getUuid()).delete();
            }
            return bookmark;
        }
    }
}
