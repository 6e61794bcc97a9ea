// Refuses file calls at once while the mount is not mounted, instead of letting them wait on a connection.
using ch.cyberduck.core;
using ch.cyberduck.core.exception;

namespace ch.renrinix.mountainduck.fs
{
    public class FailFastFilesystemOperations : ProxyFilesystemOperations
    {
        public FailFastFilesystemOperations(FilesystemOperations proxy) : base(proxy)
        {
        }

        private void Check()
        {
            if (getMountStatus() == Filesystem.State.closed)
            {
                throw new ConnectionCanceledException("Not mounted");
            }
        }

        public override int read(Path file, byte[] buffer, long offset, int length)
        {
            Check();
            return base.read(file, buffer, offset, length);
        }

        public override FilesystemListProgressListener list(Path directory, FilesystemListProgressListener listener)
        {
            Check();
            return base.list(directory, listener);
        }
    }
}
