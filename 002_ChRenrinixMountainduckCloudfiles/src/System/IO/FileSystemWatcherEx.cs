// Watches a folder tree and reports each change with the item's file id, which it remembers per path so that deletes and renames still carry it.
using System.Collections.Concurrent;

namespace System.IO
{
    public class FileSystemWatcherEx : IDisposable
    {
        private readonly FileSystemWatcher watcher = new FileSystemWatcher();
        /// <summary>
        /// Holds, per path, the file id, length and last write ticks as last seen. This lets
        /// deletes and renames report the id of an item already gone, and lets Changed events tell
        /// content edits from other changes. It is concurrent because the watcher raises events on
        /// thread pool threads.
        /// </summary>
        private readonly ConcurrentDictionary<string, (long Id, long Size, long Write)> known = new();

        public FileSystemWatcherEx()
        {
            // Attributes and CreationTime changes also raise Changed events. Raise marks those as
            // not content-changed when size and write time stay the same.
            watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.Attributes | NotifyFilters.CreationTime;
            watcher.Created += (s, e) => Raise(e.ChangeType, e.FullPath, null);
            watcher.Changed += (s, e) => Raise(e.ChangeType, e.FullPath, null);
            watcher.Deleted += (s, e) => Raise(e.ChangeType, e.FullPath, null);
            watcher.Renamed += (s, e) => Raise(e.ChangeType, e.FullPath, e.OldFullPath);
            // Errors are forwarded as the watcher's ErrorEventArgs through the same event, so
            // handlers must check the argument type.
            watcher.Error += (s, e) => Notified?.Invoke(this, e);
        }

        public event EventHandler<EventArgs> Notified;

        public bool IncludeSubdirectories { get => watcher.IncludeSubdirectories; set => watcher.IncludeSubdirectories = value; }

        /// <summary>
        /// Values under 4096 are raised to 4096, so 1024 becomes 4096.
        /// </summary>
        public int InternalBufferSize { get => watcher.InternalBufferSize; set => watcher.InternalBufferSize = Math.Max(4096, value); }

        public string Path { get => watcher.Path; set => watcher.Path = value; }

        public bool EnableRaisingEvents
        {
            get => watcher.EnableRaisingEvents;
            set
            {
                if (value && !watcher.EnableRaisingEvents)
                {
                    // On first enable, every existing item under Path is remembered, so that the
                    // first delete or rename of an item already present still carries its id. This
                    // scan takes time in proportion to the tree size.
                    foreach (var entry in new DirectoryInfo(watcher.Path).EnumerateFileSystemInfos("*", SearchOption.AllDirectories))
                    {
                        Remember(entry.FullName);
                    }
                }
                watcher.EnableRaisingEvents = value;
            }
        }

        private (long Id, long Size, long Write)? Remember(string path)
        {
            try
            {
                var info = new FileInfo(path);
                // A folder gets length 0 because FileInfo does not exist for it. A vanished item
                // makes GetFileId throw, so nothing is stored and null is returned.
                var facts = (FileEx.GetFileId(path), info.Exists ? info.Length : 0L, info.LastWriteTimeUtc.Ticks);
                known[path] = facts;
                return facts;
            }
            catch (IOException)
            {
                return null;
            }
        }

        private void Raise(WatcherChangeTypes type, string path, string oldPath)
        {
            // The earlier facts are read before anything changes: under the old path for a rename,
            // otherwise under the path. A missing entry leaves previous at default, with Id 0.
            known.TryGetValue(oldPath ?? path, out var previous);
            if (oldPath != null)
            {
                known.TryRemove(oldPath, out _);
                foreach (var key in known.Keys)
                {
                    // A renamed folder carries its descendants' entries along. With oldPath C:\a
                    // and path C:\b, the entry C:\a\x\f becomes C:\b\x\f.
                    if (key.StartsWith(oldPath + System.IO.Path.DirectorySeparatorChar, StringComparison.Ordinal) && known.TryRemove(key, out var child))
                    {
                        known[path + key.Substring(oldPath.Length)] = child;
                    }
                }
            }
            // A delete reads nothing from disk, since the item is gone. Its entry is dropped so
            // that a new item at the same path starts fresh.
            var info = type == WatcherChangeTypes.Deleted ? null : new FileInfo(path);
            var exists = info != null && (info.Exists || Directory.Exists(path));
            var facts = type == WatcherChangeTypes.Deleted ? null : Remember(path);
            if (type == WatcherChangeTypes.Deleted) known.TryRemove(path, out _);
            // Facts missing on disk fall back to the remembered ones. A delete reports the old id
            // and size, with Attributes set to Normal if the id was known and 0 otherwise. The
            // times stay at their default.
            var information = new FileInformationEx
            {
                FileId = facts?.Id ?? previous.Id,
                ParentId = ParentId(path),
                Size = exists && info.Exists ? info.Length : previous.Size,
                CreationTime = exists ? info.CreationTime : default,
                LastAccessTime = exists ? info.LastAccessTime : default,
                LastModificationTime = exists ? info.LastWriteTime : default,
                LastChangeTime = exists ? info.LastWriteTime : default,
                Attributes = exists ? info.Attributes : (previous.Id != 0 ? FileAttributes.Normal : 0)
            };
            var directory = System.IO.Path.GetDirectoryName(path);
            var name = System.IO.Path.GetFileName(path);
            // ContentChanged is true for every event other than Changed. A Changed event gets true
            // when its facts could not be read, when there was no earlier entry, or when size or
            // write ticks differ. An attribute-only change with the same size and ticks gives
            // false.
            EventArgs args = oldPath != null
                ? new RenamedExEventArgs(directory, name, oldPath, information)
                : new FileSystemExEventArgs(type, directory, name, information,
                    type != WatcherChangeTypes.Changed || facts == null || previous.Id == 0 || facts.Value.Size != previous.Size || facts.Value.Write != previous.Write);
            Notified?.Invoke(this, args);
        }

        private long ParentId(string path)
        {
            var parent = System.IO.Path.GetDirectoryName(path);
            if (parent == null) return 0;
            // The parent's id comes from the remembered facts when it can, otherwise from disk. A
            // root path or an unreadable parent gives 0.
            if (known.TryGetValue(parent, out var facts)) return facts.Id;
            try
            {
                return FileEx.GetFileId(parent);
            }
            catch (IOException)
            {
                return 0;
            }
        }

        public void Dispose() => watcher.Dispose();
    }
}
