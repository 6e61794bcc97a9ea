// Removes the local cache (sync folder) of bookmarks that no longer exist, or of one bookmark, after asking.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.sync.cache
{
    public interface LocalCacheCleanupService
    {
        bool exists(Host bookmark);

        void cleanup(BookmarkCollection bookmarks, Prompt callback);

        void cleanup(Host bookmark, Prompt callback);

        public interface Prompt
        {
            bool confirm();
        }
    }
}
