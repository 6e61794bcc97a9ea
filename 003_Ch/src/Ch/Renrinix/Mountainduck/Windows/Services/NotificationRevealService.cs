/*
 * Handles a click on a notification by its identifier: a URL opens in the browser, a bookmark's
 * identifier reveals that bookmark's mount, and any other non-null identifier is revealed as a
 * local file path with a warning. A null identifier matching no bookmark does nothing.
 */
using ch.cyberduck.core;
using ch.cyberduck.core.local;
using ch.cyberduck.core.notification;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using org.apache.logging.log4j;
using System;

namespace ch.renrinix.mountainduck.windows.Services {
    public class NotificationRevealService : NotificationService.Listener {
        private readonly IBookmarkService bookmarks;
        private readonly IMountService mounts;

        public NotificationRevealService(IBookmarkService bookmarks, IMountService mounts) {
            this.bookmarks = bookmarks;
            this.mounts = mounts;
        }

        public void callback(string identifier) {
            // URLs are tested first, so they never reach the bookmark lookup.
            if (Scheme.isURL(identifier)) {
                BrowserLauncherFactory.get().open(identifier);
                return;
            }

            Host bookmark = bookmarks.Lookup(identifier);

            if (bookmark == null) {
                if (identifier != null) {
                    Log.warn(String.Format("No bookmark for {0}", identifier));
                    RevealServiceFactory.get().reveal(LocalFactory.get(identifier));
                }
                return;
            }

            mounts.Reveal(bookmark);
        }

        private static readonly Logger Log = LogManager.getLogger("NotificationRevealService");
    }
}
