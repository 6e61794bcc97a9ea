/*
 * Shared precondition for vault commands: true only for exactly one selected item on a Cloud Files
 * filesystem that exists locally as a directory and whose remote path is a directory.
 */
using Ch.Renrinix.Mountainduck.Cloudfiles;
using ch.renrinix.mountainduck.fs;
using winrt.shell.ExplorerCommands;
using Directory = System.IO.Directory;

namespace Ch.Renrinix.Mountainduck.Windows.Shell.Commands;

public abstract class VaultCommand: ExplorerCommand
{
    protected VaultCommand(ExplorerCommand inherit) : 
        base(inherit)
    {
    }

    protected bool ValidateState()
    {
        if (ItemLookup.ContainsKey(KEY_FSNOTFOUND)) return false;

        // The list pattern matches exactly one element and binds it, so zero or several selections
        // fail.
        if (SelectedItems is not [var item]) return false;

        if (item.Filesystem is not CloudFilesFilesystem filesystem)
            return false;

        var shellItem = item.Item;
        if (!Directory.Exists(shellItem.FullPath))
            return false;

        var path = shellItem.Path;
        
        return path.isDirectory();
    }
}
