using ch.cyberduck.core;
using ch.cyberduck.core.notification;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// Tells the user when a bookmark is mounted or unmounted; clicking the notification reveals
    /// the bookmark.
    /// </summary>
    public class NotificationFilesystemMountRegistryListener : FilesystemMountRegistry.Listener
    {
        public void mounted(Filesystem fs)
        {
            var host = fs.getHost();
            NotificationServiceFactory.get().notify("mount", host.getUuid(), "Mounted", BookmarkNameProvider.toString(host));
        }

        public void unmounted(Filesystem fs)
        {
            var host = fs.getHost();
            NotificationServiceFactory.get().notify("mount", host.getUuid(), "Unmounted", BookmarkNameProvider.toString(host));
        }
    }
}
