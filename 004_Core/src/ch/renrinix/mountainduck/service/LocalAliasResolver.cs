// Names a local file by an identity that survives renames, and finds the file again by it.
using ch.cyberduck.core;
using Path = ch.cyberduck.core.Path;

namespace ch.renrinix.mountainduck.service
{
    public interface LocalAliasResolver
    {
        string create(Local file);

        Local resolve(string alias);

        Local resolve(Path file);
    }
}
