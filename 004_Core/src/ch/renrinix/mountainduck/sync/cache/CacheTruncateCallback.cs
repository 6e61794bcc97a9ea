// Drops the content of the local copy of a remote file while keeping the entry.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.sync.cache
{
    public interface CacheTruncateCallback
    {
        void truncate(Path file);
    }
}
