// Creates the local placeholder of a remote file that is not downloaded.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.sync.cache
{
    public interface CachePlaceholderCallback
    {
        bool placeholder(Path file, PathAttributes attributes);
    }
}
