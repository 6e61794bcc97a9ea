// Shows the icon of a bookmark's protocol on its mounted volume.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    public interface VolumeIconService
    {
        void set(Host bookmark, Path workdir);

        void unset();
    }
}
