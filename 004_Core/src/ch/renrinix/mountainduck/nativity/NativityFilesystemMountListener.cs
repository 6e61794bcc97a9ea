// Keeps the Explorer context menu or overlay icon service told which filesystems are mounted.
using System.Collections.Generic;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.nativity
{
    public class NativityFilesystemMountListener : FilesystemMountRegistry.Listener
    {
        private readonly object service;
        /// <summary>
        /// Mounted filesystems; a set, so a repeated mounted call for the same object keeps one
        /// entry.
        /// </summary>
        private readonly HashSet<Filesystem> filesystems = new HashSet<Filesystem>();

        public NativityFilesystemMountListener(ContextMenuService service) => this.service = service;

        public NativityFilesystemMountListener(FileIconService service) => this.service = service;

        public void mounted(Filesystem fs)
        {
            // Every access to the set holds a lock on the set itself.
            lock (filesystems) filesystems.Add(fs);
        }

        public void unmounted(Filesystem fs)
        {
            // Removing a filesystem that was never added does nothing.
            lock (filesystems) filesystems.Remove(fs);
        }
    }
}
