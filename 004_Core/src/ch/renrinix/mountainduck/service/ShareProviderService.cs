/*
 * Contract for downloading or uploading a path of a mounted filesystem under a controller.
 */
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.service
{
    public interface ShareProviderService
    {
        void download(Controller controller, Filesystem filesystem, Path path);

        void upload(Controller controller, Filesystem filesystem, Path path);
    }
}
