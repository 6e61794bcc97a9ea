/*
 * Constructs the vault unlock worker: the base gets the filesystem, a password prompt for the
 * controller and the selected path, and the worker keeps the local file.
 */
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;

namespace Ch.Renrinix.Mountainduck.Windows.Shell.Commands;

public partial class UnlockVaultCommand
{
    private partial class Worker
    {
        public Worker(Filesystem filesystem, Controller controller, Local local, Path selected)
            : base(filesystem, PasswordCallbackFactory.get(controller), selected)
        {
            this.filesystem = filesystem;
            this.local = local;
            this.selected = selected;
        }
    }
}
