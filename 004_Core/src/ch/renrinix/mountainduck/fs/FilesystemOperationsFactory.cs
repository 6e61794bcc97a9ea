// Makes the file operations of a mount.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.nativity;
using ch.renrinix.mountainduck.sync.@lock;
using ch.renrinix.mountainduck.service;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// Each call returns a new DefaultFilesystemOperations; nothing is cached.
    /// </summary>
    public static class FilesystemOperationsFactory
    {
        public static FilesystemOperations getDefault(Controller controller, Host bookmark, ConnectMode mode, FileidMapper fileid,
            FilesystemDirectoryGenerations generations, FileIconService icons, ReloadService reload, ConnectCallback connect,
            FilesystemSessionPool pool, PathLock directorylock, FilesystemOperationsReachability reachability)
        {
            // The constructor order differs from this method's: generations comes before pool and
            // directorylock, and fileid after directorylock, then icons and reload.
            return new DefaultFilesystemOperations(bookmark, mode, generations, pool, directorylock, fileid, icons, reload);
        }
    }
}
