/*
 * Keeps one process-wide table from bookmark to mounted filesystem and a listener list, each under
 * its own lock. add and remove change the table under its lock, then notify a copy of the
 * listeners with no lock held. lookup finds the filesystem whose mountpoint holds a local path.
 * values and getStatus work on snapshots of the table, and getStatus folds every mount's queue,
 * indexer and history into one Status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ch.cyberduck.core;
using ch.renrinix.mountainduck.indexer;
using ch.renrinix.mountainduck.sync.queue;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// The filesystems mounted in this process, by bookmark; listeners hear of every mount and
    /// unmount.
    /// </summary>
    public sealed class FilesystemMountRegistry
    {
        private static readonly FilesystemMountRegistry instance = new FilesystemMountRegistry();

        /// <summary>
        /// Keyed by Host, so there is at most one filesystem per bookmark as Host equality defines
        /// it.
        /// </summary>
        private readonly Dictionary<Host, Filesystem> filesystems = new Dictionary<Host, Filesystem>();
        private readonly List<Listener> listeners = new List<Listener>();

        public static FilesystemMountRegistry get() => instance;

        public void add(Filesystem fs)
        {
            lock (filesystems)
            {
                // A second add for the same bookmark replaces the first without an unmounted event
                // for the replaced one.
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
                // Removes only when this exact instance is registered (reference comparison), so
                // removing a replaced filesystem leaves its successor in place and sends no event.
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
            // Full path with trailing separators trimmed, e.g. C:\Mounts\Share\ becomes
            // C:\Mounts\Share.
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
                    // Matches the root itself or a path below it; the appended separator keeps
                    // C:\Mounts\Share2 from counting as inside C:\Mounts\Share. Case is ignored,
                    // either separator is accepted, and with nested mountpoints the first match
                    // the enumeration yields wins.
                    return path.Equals(root, StringComparison.OrdinalIgnoreCase)
                           || path.StartsWith(root + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)
                           || path.StartsWith(root + "/", StringComparison.OrdinalIgnoreCase);
                });
            }
        }

        /// <summary>
        /// A new Java set filled under the lock, so callers can iterate it while mounts change.
        /// </summary>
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

        /// <summary>
        /// The sync state over all mounts: paused when a queue is paused, active while a queue or
        /// indexer has work, with the pending and recent transfers of each bookmark.
        /// </summary>
        public Status getStatus()
        {
            var history = new java.util.HashMap();
            var inprogress = new java.util.HashMap();
            var paused = false;
            long files = 0, bytes = 0, folders = 0;
            Filesystem[] mounted;
            lock (filesystems)
            {
                // Copied under the lock; the queue, indexer and history calls below run without
                // holding it.
                mounted = filesystems.Values.ToArray();
            }
            foreach (var fs in mounted)
            {
                var queue = fs.getQueue();
                var state = queue?.getStatus();
                // One queue that is paused, or paused for connection, is enough to make the whole
                // status paused.
                paused |= state == SyncQueue.Status.paused || state == SyncQueue.Status.paused_connection;
                // A filesystem without a queue adds idle stats here and an empty in-progress list
                // below.
                var stats = queue?.getStats() ?? SyncQueue.Stats.IDLE;
                files += stats.files;
                bytes += stats.bytes;
                // Indexer file counts are summed as folders; a non-zero total alone makes the
                // state active.
                folders += fs.getIndexer()?.getStats().files ?? 0;
                // Both maps are keyed by bookmark; a filesystem without history gets an empty
                // list.
                history.put(fs.getHost(), fs.getHistory()?.list() ?? new java.util.ArrayList());
                inprogress.put(fs.getHost(), queue?.list() ?? new java.util.ArrayList());
            }
            // Paused wins over active: one paused mount beside another with 3 queued files gives
            // paused. Idle needs zero queued files and a zero indexer count.
            var sync = paused ? Status.Sync.paused : files > 0 || folders > 0 ? Status.Sync.active : Status.Sync.idle;
            return new Status(sync, sync.name(), new SyncQueue.Stats(files, bytes), new DirectoryIndexer.Stats(folders), history, inprogress);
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

        /// <summary>
        /// The snapshot lets add and remove notify without holding the listener lock, and lets a
        /// listener add or remove listeners during notification.
        /// </summary>
        private Listener[] copy()
        {
            lock (listeners)
            {
                return listeners.ToArray();
            }
        }

        public sealed class Status
        {
            public readonly Sync sync;
            public readonly string title;
            public readonly SyncQueue.Stats queue;
            public readonly DirectoryIndexer.Stats indexer;
            public readonly java.util.Map history;
            public readonly java.util.Map inprogress;

            public Status(Sync sync, string title, SyncQueue.Stats queue, DirectoryIndexer.Stats indexer, java.util.Map history,
                java.util.Map inprogress)
            {
                this.sync = sync;
                this.title = title;
                this.queue = queue;
                this.indexer = indexer;
                this.history = history;
                this.inprogress = inprogress;
            }

            public sealed class Sync : java.lang.Enum
            {
                public enum __Enum
                {
                    idle,
                    active,
                    paused
                }

                public static readonly Sync idle = new Sync("idle", 0);
                public static readonly Sync active = new Sync("active", 1);
                public static readonly Sync paused = new Sync("paused", 2);

                private Sync(string name, int ordinal) : base(name, ordinal)
                {
                }
            }
        }

        public interface Listener
        {
            void mounted(Filesystem fs);

            void unmounted(Filesystem fs);
        }
    }
}
