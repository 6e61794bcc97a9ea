// Makes the remote path of a name below a folder.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    public interface PathFilenameComposer
    {
        Path compose(Path parent, string filename, java.util.EnumSet type);
    }
}
