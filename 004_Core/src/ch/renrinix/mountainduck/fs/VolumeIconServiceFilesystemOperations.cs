// File operations that show the protocol icon on the volume while the workdir is open.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    public class VolumeIconServiceFilesystemOperations : ProxyFilesystemOperations
    {
        private readonly VolumeIconService icon;

        public VolumeIconServiceFilesystemOperations(FilesystemOperations proxy, VolumeIconService icon) : base(proxy)
        {
            this.icon = icon;
        }

        public override FilesystemCallbacks open(Path workdir, Local mountpoint)
        {
            base.open(workdir, mountpoint);
            icon.set(getHost(), workdir);
            return this;
        }

        public override void close()
        {
            icon.unset();
            base.close();
        }
    }
}
