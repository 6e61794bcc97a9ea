// Finds the local item that stands for a remote file of a mount.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    public interface MountResolver
    {
        Local resolve(Path file);
    }
}
