using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// Keeps a copy of each mounted bookmark in the "Sessions" folder, so mounts are restored on
    /// the next start.
    /// </summary>
    public class SessionSerializationFilesystemMountRegistryListener : FilesystemMountRegistry.Listener
    {
        private readonly BookmarkCollection sessions =
            new BookmarkCollection(LocalFactory.get(SupportDirectoryFinderFactory.get().find(), "Sessions"), "session");

        public void mounted(Filesystem fs)
        {
            sessions.add(fs.getHost());
        }

        public void unmounted(Filesystem fs)
        {
            sessions.remove(fs.getHost());
        }
    }
}
