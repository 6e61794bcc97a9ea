using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;
using java.util;

namespace ch.renrinix.mountainduck.service
{
    /// <summary>
    /// Drops the cached listing of a folder before telling Explorer to reload it, so the reload
    /// shows the remote state.
    /// </summary>
    public class InvalidatingReloadService : ReloadService
    {
        private readonly FilesystemOperations operations;
        private readonly ReloadService proxy;

        public InvalidatingReloadService(Filesystem fs) : this(fs.getOperations(), fs.getReloadService())
        {
        }

        public InvalidatingReloadService(FilesystemOperations operations, ReloadService proxy)
        {
            this.operations = operations;
            this.proxy = proxy;
        }

        public void reload(Path file, Local local, Map changes)
        {
            operations.invalidate(file);
            proxy.reload(file, local, changes);
        }

        public void reload(Path file, Local local) => ReloadService.__DefaultMethods.reload(this, file, local);
    }
}
