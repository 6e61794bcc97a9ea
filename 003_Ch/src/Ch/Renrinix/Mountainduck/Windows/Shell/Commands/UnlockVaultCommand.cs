/*
 * Explorer context-menu entry that unlocks a Cryptomator vault in the selected folder. To be
 * enabled it needs both Cryptomator preferences, the shared checks from VaultCommand, a folder not
 * already in the vault registry, and a masterkey file below the folder whose sync status is
 * anything but remote. Invoking it runs a load-vault worker in the background on the filesystem's
 * session pool. The worker's cleanup reloads the folder once a result exists.
 */
using System;
using Ch.Renrinix.Mountainduck.Cloudfiles;
using ch.renrinix.mountainduck.windows.i18n;
using ch.cyberduck.core;
using ch.cyberduck.core.pool;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.threading;
using ch.cyberduck.core.worker;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.service;
using org.apache.logging.log4j;
using winrt.shell.ExplorerCommands;

namespace Ch.Renrinix.Mountainduck.Windows.Shell.Commands;

public partial class UnlockVaultCommand : VaultCommand
{
    private Controller controller;
    private readonly bool cryptomatorEnable;

    public UnlockVaultCommand(ExplorerCommand inherit, Controller controller,
        PreferencesReader preferences) :
        base(inherit)
    {
        this.controller = controller;
        // Read once at construction; if either preference is off, the entry is hidden rather than
        // disabled.
        cryptomatorEnable = preferences.getBoolean("cryptomator.enable") &&
                            preferences.getBoolean("nativity.contextmenu.cryptomator.unlock.enable");
        Icon = preferences.getProperty("nativity.contextmenu.icon.cryptomator.path");
        Title = CryptomatorStrings.UnlockVault;
    }

    public override Flags Flags { get; } = Flags.None;

    public override string Icon { get; }

    public override string Title { get; }

    public override string Tooltip => string.Empty;

    public override void Invoke()
    {
        var (filesystem, item) = SelectedItems[0];

        controller.background(new WorkerBackgroundAction(controller, filesystem.getPool(), new Worker(filesystem,controller,item.Local,item.Path)));
    }

    protected override State GetState()
    {
        if (!cryptomatorEnable) return State.Hidden;

        if (!ValidateState()) return State.Disabled;

        var (filesystem, item) = SelectedItems[0];
        // A folder already in the vault registry is already unlocked, so the entry is disabled.
        if (filesystem.getVaultRegistry().contains(item.Path)) return State.Disabled;
        var masterkeyPath =
            HostPreferencesFactory.get(filesystem.getHost())
                .getProperty("cryptomator.vault.masterkey.filename");
        // The masterkey filename comes from the host's preferences. A status of remote disables
        // the entry, and any other state enables it.
        var isVault = !FileStatusService.SyncState.remote.equals(filesystem.getStatus(new Path(item.Path,
            masterkeyPath,
            java.util.EnumSet.of(ch.cyberduck.core.AbstractPath.Type.@file))).getState());

        return isVault ? State.Enabled : State.Disabled;
    }

    private partial class Worker : FilesystemLoadVaultWorker
    {
        private Filesystem filesystem;
        private Local local;
        private readonly Path selected;

        public override void cleanup(object result)
        {
            // A null result leaves the local view untouched. Otherwise the selected path is
            // reloaded through an invalidating service that wraps an indexing one, so the vault
            // contents show up under local.
            if (result is null) return;
            new InvalidatingReloadService(filesystem.getOperations(),
                new IndexingReloadService(filesystem)).reload(selected, local);
        }
    }
}
