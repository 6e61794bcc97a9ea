/*
 * Passes remote change notifications for a mounted folder to both the CBFS driver and the Windows
 * shell. With no per-item changes, only the shell is told that the directory was updated.
 * Otherwise each changed child is reported to both, by kind.
 */
using callback.CBFSConnect;

using ch.cyberduck.core;

using ch.renrinix.mountainduck.service;

using Ch.Cyberduck.Core;
using Ch.Renrinix.Mountainduck.Core.Windows.Shell;

namespace Ch.Renrinix.Mountainduck.Fs.Cbfs;

public class CbfsReloadService : ReloadService
{
    private static readonly org.apache.logging.log4j.Logger Log = org.apache.logging.log4j.LogManager.getLogger(typeof(CbfsReloadService).FullName);

    private readonly CBFS fs;

    public CbfsReloadService(CBFS fs)
    {
        this.fs = fs;
    }

    public void reload(Path p, Local l, java.util.Map changes)
    {
        // strip the drive part
        var absolute = l.getAbsolute()[2..];

        var transformedChanges = changes.ConvertFromJavaMap<Path, ReloadService.Change>();

        if (transformedChanges.Count == 0)
        {
            if (Log.isDebugEnabled())
            {
                Log.debug($"Notify directory change for {absolute}");
            }

            ShellNotifier.UpdatedDirectory(l, true);

            return;
        }

        foreach (var entry in transformedChanges)
        {
            // Builds the volume-relative path that CBFS is given; for example, local "X:\docs" and
            // child "a.txt" give "\docs\a.txt".
            var filename = System.IO.Path.Join(absolute, entry.Key.getName());
            // The shell notifications use the child's full local path instead.
            var local = LocalFactory.get(l, entry.Key.getName());

            if (Log.isDebugEnabled())
            {
                Log.debug($"Notify directory change {entry.Value} for {local}");
            }

            // The cast relies on the IKVM __Enum order matching the Java ordinal. Any change other
            // than created, modified or deleted is ignored.
            switch ((ReloadService.Change.__Enum)entry.Value.ordinal())
            {
                case ReloadService.Change.__Enum.created:
                    // The same path is passed for both name arguments; the shell is then told
                    // whether a folder or a file appeared.
                    fs.NotifyDirectoryChange(filename, 1, filename, false);

                    if (entry.Key.isDirectory())
                    {
                        ShellNotifier.CreatedDirectory(local);
                    }
                    else
                    {
                        ShellNotifier.CreatedFile(local);
                    }

                    break;

                case ReloadService.Change.__Enum.modified:
                    fs.NotifyDirectoryChange(filename, 6, filename, false);

                    ShellNotifier.UpdatedItem(local);

                    break;

                case ReloadService.Change.__Enum.deleted:
                    // Deletions go to the shell as file deletions even when the item is a
                    // directory.
                    fs.NotifyDirectoryChange(filename, 2, filename, false);

                    ShellNotifier.DeletedFile(local);

                    break;
            }
        }
    }

    public void reload(Path p, Local l)
    {
        // Delegates to the interface's default implementation rather than to the overload above.
        ReloadService.__DefaultMethods.reload(this, p, l);
    }
}
