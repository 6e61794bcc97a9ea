/*
 * Explorer context-menu entry that opens a terminal for the selected folder's remote path on its
 * host. It is offered only for a single selected directory that exists locally and belongs to a
 * filesystem whose protocol type is SFTP.
 */
using System;
using Ch.Renrinix.Mountainduck.Cloudfiles;
using ch.renrinix.mountainduck.windows.i18n;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using org.apache.logging.log4j;
using winrt.shell.ExplorerCommands;
using Directory = System.IO.Directory;

namespace Ch.Renrinix.Mountainduck.Windows.Shell.Commands;

public class TerminalCommand : ExplorerCommand
{
    public TerminalCommand(ExplorerCommand inherit) :
        base(inherit)
    {
    }

    public override Flags Flags { get; } = Flags.None;

    public override string Icon { get; } = string.Empty;

    public override string Tooltip { get; } = string.Empty;

    public override string Title { get; } = MainStrings.OpenInTerminal;

    public override void Invoke()
    {
        var (filesystem, item) = SelectedItems[0];
        // The terminal service receives the item's remote Path, not its local folder, together
        // with the host.
        TerminalServiceFactory.get().open(filesystem.getHost(), item.Path);
    }

    protected override State GetState()
    {
        if (ItemLookup.ContainsKey(KEY_FSNOTFOUND)) return State.Disabled;

        if (SelectedItems.Count != 1) return State.Disabled;

        var filesystemItem = SelectedItems[0];
        var path = filesystemItem.Item.FullPath;
        // A missing full path or a path that is not an existing local directory disables the entry
        // before the protocol is checked.
        return path is not null && Directory.Exists(path)
            ? GetFilesystemState(in filesystemItem)
            : State.Disabled;
    }

    /// <summary>
    /// Any protocol type other than sftp disables the entry.
    /// </summary>
    private static State GetFilesystemState(in CachedFilesystemItem item)
    {
        return item.Filesystem.getHost().getProtocol().getType() == Protocol.Type.sftp
            ? State.Enabled
            : State.Disabled;
    }
}
