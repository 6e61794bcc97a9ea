/*
 * Explorer context-menu entry that frees local disk space by marking the selected cloud
 * placeholders and all their descendants as unpinned. It is enabled when any selected placeholder
 * is either pinned or fully hydrated. Items whose placeholder information cannot be read are
 * skipped both when deciding state and when invoked.
 */
using System;
using Ch.Renrinix.Mountainduck.Cloudfiles;
using ch.renrinix.mountainduck.windows.i18n;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using CfWrapper;
using org.apache.logging.log4j;
using winrt.shell.ExplorerCommands;
using IO = System.IO.Path;
using static CfWrapper.CloudFiles;
using static CfWrapper.PinState;

namespace Ch.Renrinix.Mountainduck.Windows.Shell.Commands;

public class UnpinCommand : ExplorerCommand
{
    public UnpinCommand(ExplorerCommand inherit, PreferencesReader preferences) :
        base(inherit)
    {
        Icon = preferences.getProperty("nativity.contextmenu.icon.online.path");
        Title = DiskStrings.DeleteOnLocalDisk;
    }

    public override Flags Flags { get; } = Flags.None;

    public override string Icon { get; }

    public override string Title { get; }

    public override string Tooltip => string.Empty;

    public override void Invoke()
    {
        // Every selected item in every filesystem group is unpinned, not just the first.
        foreach (var (fs, items) in FilesystemItems)
        foreach (var item in items)
            SetPinState(fs.Api, item.Local, Unpinned);
    }

    protected override State GetState()
    {
        if (ItemLookup.Count == 0) return State.Disabled;

        if (ItemLookup.ContainsKey(KEY_FSNOTFOUND)) return State.Disabled;

        foreach (var (fs, items) in FilesystemItems)
            foreach (var item in items)
            {
                var result = GetPlaceholderStandard(item.Local.getAbsolute(), out var info);
                // A non-null result means no placeholder information was obtained, so the item is
                // ignored.
                if (result is not null) continue;
                // An item that is neither pinned nor fully hydrated does not count. For example,
                // one pinned item among several is enough to enable the entry.
                if (info.PinState != Pinned && !fs.IsFullyHydrated(item.Local))
                    continue;

                return State.Enabled;
            }

        return State.Disabled;
    }

    private static void SetPinState(CloudFiles cf,Local local, PinState state)
    {
        // Items that are no placeholders (such as temporary files) are skipped, as in GetState.
        if (GetPlaceholderStandard(local.getAbsolute(), out _) is not null) return;
        cf.SetPinState(local.getAbsolute(), state, SetPinFlags.None);
        // Directories are walked recursively after their own state is set, so the whole subtree
        // ends up unpinned.
        if (!local.isDirectory()) return;

        foreach (Local child in local.list()) SetPinState(cf, child, state);
    }
}
