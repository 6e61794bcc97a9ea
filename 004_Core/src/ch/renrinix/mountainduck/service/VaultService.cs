/*
 * Contract for creating a vault at the selected path of a filesystem.
 */
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.service
{
    public interface VaultService
    {
        void create(Controller controller, Filesystem fs, Path selected, Callback callback);
    }
}
