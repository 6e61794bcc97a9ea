using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// Starts watching the remote root of each mounted filesystem for changes.
    /// </summary>
    public class SchedulerMountRegistryListener : FilesystemMountRegistry.Listener
    {
        public void mounted(Filesystem fs)
        {
            var host = fs.getHost();
            fs.monitor(new Path(string.IsNullOrEmpty(host.getDefaultPath()) ? "/" : host.getDefaultPath(),
                java.util.EnumSet.of(AbstractPath.Type.directory)), true);
        }

        public void unmounted(Filesystem fs)
        {
        }
    }
}
