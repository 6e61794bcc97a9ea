// Lends the volume (drive letter or folder) a bookmark is mounted on.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    public interface VolumeService
    {
        Local borrow(Host bookmark, Path workdir);

        void release(Local volume);
    }
}
