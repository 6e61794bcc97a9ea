// Moves the local copy of a remote file after a rename.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.sync.cache
{
    public interface CacheRenameCallback
    {
        bool rename(Path file, Path target);
    }
}
