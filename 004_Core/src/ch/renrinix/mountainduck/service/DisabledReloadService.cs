// Tells nobody of changed folders.
using ch.cyberduck.core;
using java.util;

namespace ch.renrinix.mountainduck.service
{
    public class DisabledReloadService : ReloadService
    {
        /// <summary>
        /// The paths and the change map are ignored, so no cache is dropped and nothing refreshes.
        /// </summary>
        public void reload(Path file, Local local, Map changes)
        {
        }

        public void reload(Path file, Local local)
        {
        }
    }
}
