using ch.cyberduck.core;
using ch.cyberduck.core.local;
using ch.cyberduck.core.threading;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// Mounts a filesystem at the bookmark's default path, registers it and reveals the mount point.
    /// </summary>
    public class FilesystemMountBackgroundAction : BackgroundAction
    {
        private readonly Controller controller;
        private readonly Filesystem fs;
        private readonly RevealService reveal;

        public FilesystemMountBackgroundAction(Controller controller, Filesystem fs, RevealService reveal)
        {
            this.controller = controller;
            this.fs = fs;
            this.reveal = reveal;
        }

        public object call()
        {
            var host = fs.getHost();
            controller.message($"Mounting {BookmarkNameProvider.toString(host)}");
            var workdir = new Path(string.IsNullOrEmpty(host.getDefaultPath()) ? "/" : host.getDefaultPath(),
                java.util.EnumSet.of(AbstractPath.Type.directory));
            var mountpoint = fs.setup().mount(workdir);
            FilesystemMountRegistry.get().add(fs);
            reveal.reveal(mountpoint, true);
            return mountpoint;
        }
    }
}
