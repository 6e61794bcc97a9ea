/*
 * Forwards mount and unmount events from the mount service to the bookmark service. Each mount
 * state change makes the affected bookmark refresh its view model and label groups. The
 * subscriptions are made in the constructor and stay attached as long as the mount service keeps
 * them.
 */
using ch.cyberduck.core;
using ch.renrinix.mountainduck.windows.Services.Interfaces;

namespace ch.renrinix.mountainduck.windows.Controller
{
    public class BookmarkMountController
    {
        private readonly IBookmarkService bookmarks;
        private readonly IMountService mounts;
        
        public BookmarkMountController(IMountService mounts, IBookmarkService bookmarks)
        {
            this.mounts = mounts;
            this.bookmarks = bookmarks;
            // Both events call the same Updated method, because refreshing a host reads its
            // current mount state either way.
            mounts.Mounted += Mounts_Mounted;
            mounts.Unmounted += Mounts_Unmounted;
        }

        private void Mounts_Mounted(object sender, Host e)
        {
            bookmarks.Updated(e);
        }

        private void Mounts_Unmounted(object sender, Host e)
        {
            bookmarks.Updated(e);
        }
    }
}
