/*
 * Contract for opening an info view on selected files of a mounted filesystem, with a Reload
 * callback type that declares no members.
 */
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.service
{
    public interface InfoService
    {
        void open(Controller controller, Filesystem filesystem, java.util.List selected, Reload callback);

        public interface Reload
        {
        }
    }
}
