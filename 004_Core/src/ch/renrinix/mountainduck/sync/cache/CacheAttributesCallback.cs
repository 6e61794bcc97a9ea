// Reads and applies the attributes of the local copy of a remote file.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.sync.cache
{
    public interface CacheAttributesCallback
    {
        bool setattr(Path file, PathAttributes attributes, bool deletelocalonly);

        PathAttributes getattr(Path file);
    }
}
