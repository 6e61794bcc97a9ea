// A lock per remote path.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.sync.@lock
{
    public interface PathLock
    {
        void @lock(Path file);

        void unlock(Path file);
    }
}
