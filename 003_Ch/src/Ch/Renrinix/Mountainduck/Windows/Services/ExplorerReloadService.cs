/*
 * Refreshes a local file's Explorer view by passing its absolute path to the Nativity control; the
 * map argument is unused, and the two-argument overload defers to the interface's default method.
 */
using ch.cyberduck.core;
using ch.cyberduck.core.notification;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.service;
using com.liferay.nativity.control;
using java.io;
using java.util;

namespace ch.renrinix.mountainduck.windows.Services {
    public class ExplorerReloadService : ReloadService {
        public void reload(Path p, Local l, Map m) {
            App.GetInstance<NativityControl>().refreshFiles(new string[] { l.getAbsolute() });
        }

        public void reload(Path selected, Local l) {
            ReloadService.__DefaultMethods.reload(this, selected, l);
        }
    }
}
