using System;
using System.Collections.Generic;
using System.Linq;
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// The filesystems mounted in this process, by bookmark; listeners hear of every mount and
    /// unmount.
    /// </summary>
    public sealed class FilesystemMountRegistry
    {
        private static readonly FilesystemMountRegistry instance = new FilesystemMountRegistry();

        private readonly Dictionary<Host, Filesystem> filesystems = new Dictionary<Host, Filesystem>();
        private readonly List<Listener> listeners = new List<Listener>();

        public static FilesystemMountRegistry get() => instance;

        public void add(Filesystem fs)
        {
            lock (filesystems)
            {
                filesystems[fs.getHost()] = fs;
            }
            foreach (var listener in copy())
            {
                listener.mounted(fs);
            }
        }

        public void remove(Filesystem fs)
        {
            lock (filesystems)
            {
                if (!filesystems.TryGetValue(fs.getHost(), out var registered) || registered != fs)
                {
                    return;
                }
                filesystems.Remove(fs.getHost());
            }
            foreach (var listener in copy())
            {
                listener.unmounted(fs);
            }
        }

        public Filesystem get(Host bookmark)
        {
            lock (filesystems)
            {
                return filesystems.TryGetValue(bookmark, out var fs) ? fs : null;
            }
        }

        /// <summary>
        /// The filesystem whose mount point holds the local path, or null.
        /// </summary>
        public Filesystem lookup(string local)
        {
            var path = System.IO.Path.GetFullPath(local).TrimEnd('\\', '/');
            lock (filesystems)
            {
                return filesystems.Values.FirstOrDefault(fs =>
                {
                    var mountpoint = fs.getMountpoint();
                    if (mountpoint == null)
                    {
                        return false;
                    }
                    var root = System.IO.Path.GetFullPath(mountpoint.getAbsolute()).TrimEnd('\\', '/');
                    return path.Equals(root, StringComparison.OrdinalIgnoreCase)
                           || path.StartsWith(root + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)
                           || path.StartsWith(root + "/", StringComparison.OrdinalIgnoreCase);
                });
            }
        }

        public java.util.Set values()
        {
            var set = new java.util.HashSet();
            lock (filesystems)
            {
                foreach (var fs in filesystems.Values)
                {
                    set.add(fs);
                }
            }
            return set;
        }

        public void addListener(Listener listener)
        {
            lock (listeners)
            {
                listeners.Add(listener);
            }
        }

        public void removeListener(Listener listener)
        {
            lock (listeners)
            {
                listeners.Remove(listener);
            }
        }

        private Listener[] copy()
        {
            lock (listeners)
            {
                return listeners.ToArray();
            }
        }

        public interface Listener
        {
            void mounted(Filesystem fs);

            void unmounted(Filesystem fs);
        }
    }
}
