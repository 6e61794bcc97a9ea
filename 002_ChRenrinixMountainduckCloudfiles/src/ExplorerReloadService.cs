/*
 * Turns a reload request for a local folder into Explorer change notifications. With no per-item
 * changes, the whole folder is reported as updated. Otherwise each changed remote path is mapped
 * to the child of that folder with the same name. It is reported as created, modified or deleted,
 * with the directory or file variant picked from the remote path's type.
 */
namespace Ch.Renrinix.Mountainduck.Cloudfiles {
    using Ch.Cyberduck.Core;
    using ch.cyberduck.core;
    using Ch.Renrinix.Mountainduck.Core.Windows.Shell;
    using ch.renrinix.mountainduck.service;

    using java.util;

    using org.apache.logging.log4j;

    public class ExplorerReloadService : ReloadService {
        private static readonly Logger Log = LogManager.getLogger(typeof(ExplorerReloadService).FullName);
        public void reload(Path p, Local l, Map changes) {
            var events = Utils.ConvertFromJavaMap<Path, ReloadService.Change>(changes);
            if (events.Count == 0) {
                Log.debug("Notify directory change for {}", l);
                ShellNotifier.UpdatedDirectory(l, true);
                return;
            }
            foreach (var change in events) {
                // Only the last name segment of the key is used, so keys are taken as direct
                // children of l.
                var relative = ch.cyberduck.core.LocalFactory.get(l, change.Key.getName());
                Log.debug("Notify directory change {} for {}", change.Value, relative);
                // Switches on the Java enum's ordinal; a value outside these three cases sends no
                // notification.
                switch ((ReloadService.Change.__Enum)change.Value.ordinal()) {
                case ReloadService.Change.__Enum.created:
                    if (change.Key.isDirectory()) {
                        ShellNotifier.CreatedDirectory(relative);
                    }
                    else {
                        ShellNotifier.CreatedFile(relative);
                    }
                    break;
                case ReloadService.Change.__Enum.modified:
                    ShellNotifier.UpdatedItem(relative);
                    break;
                case ReloadService.Change.__Enum.deleted:
                    if (change.Key.isDirectory()) {
                        ShellNotifier.DeletedDirectory(relative);
                    }
                    else {
                        ShellNotifier.DeletedFile(relative);
                    }
                    break;
                }
            }
        }

        public void reload(Path selected, Local l) {
            ReloadService.__DefaultMethods.reload(this, selected, l);
        }
    }
}
