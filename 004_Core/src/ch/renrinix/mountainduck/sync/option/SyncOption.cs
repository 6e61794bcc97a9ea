// Whether a remote file or folder is kept on the local disk.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.sync.option
{
    public interface SyncOption
    {
        bool include(Path file);
    }
}
