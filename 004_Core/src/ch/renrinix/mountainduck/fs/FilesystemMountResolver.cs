// The local item of a remote file: its path relative to the mount's workdir, under the mountpoint.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    public class FilesystemMountResolver : MountResolver
    {
        private readonly FilesystemOperations operations;

        public FilesystemMountResolver(FilesystemOperations operations)
        {
            this.operations = operations;
        }

        public Local resolve(Path file)
        {
            // Throws NotfoundException while no mountpoint is set.
            var mountpoint = operations.getMountpoint() ?? throw new ch.cyberduck.core.exception.NotfoundException("Not mounted");
            // With workdir / the trimmed prefix is empty and every absolute path falls under it.
            var workdir = operations.getWorkdir().getAbsolute().TrimEnd(Path.DELIMITER);
            var absolute = file.getAbsolute();
            // The workdir itself and files outside it map to the mountpoint root; the appended
            // delimiter keeps /data2/x from counting as inside /data.
            if (absolute.Length <= workdir.Length || !absolute.StartsWith(workdir + Path.DELIMITER, global::System.StringComparison.Ordinal))
            {
                return mountpoint;
            }
            // Example: workdir /home/u and file /home/u/docs/a.txt give docs\a.txt on Windows,
            // resolved under the mountpoint.
            var relative = absolute.Substring(workdir.Length + 1).Replace(Path.DELIMITER, global::System.IO.Path.DirectorySeparatorChar);
            return LocalFactory.get(mountpoint, relative);
        }
    }
}
