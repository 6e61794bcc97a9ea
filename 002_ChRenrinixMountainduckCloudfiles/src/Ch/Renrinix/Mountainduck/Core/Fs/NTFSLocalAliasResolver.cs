// Aliases are file ids (NTFS file index, inode elsewhere) of the items under a root folder; a file is found again by its id.
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using ch.cyberduck.core;
using ch.renrinix.mountainduck.service;
using Path = ch.cyberduck.core.Path;

namespace Ch.Renrinix.Mountainduck.Core.Fs
{
    public class NTFSLocalAliasResolver : LocalAliasResolver
    {
        private readonly Local root;
        /// <summary>
        /// Maps an alias to the last path it was found at. Entries are checked again on each use
        /// because an item can move or be replaced.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> found = new ConcurrentDictionary<string, string>();

        public NTFSLocalAliasResolver(Local root)
        {
            this.root = root;
        }

        /// <summary>
        /// An id of 0 gives no bookmark, so null means no usable id. Any other id becomes its
        /// invariant decimal text, for example 123456 gives "123456".
        /// </summary>
        public static string? ToBookmark(long fileId) => fileId == 0 ? null : fileId.ToString(CultureInfo.InvariantCulture);

        public string create(Local file)
        {
            try
            {
                // Recording the path here lets a later resolve skip the tree scan. An id that
                // cannot be read gives null.
                var id = ToBookmark(FileEx.GetFileId(file.getAbsolute()));
                if (id != null) found[id] = file.getAbsolute();
                return id;
            }
            catch (IOException)
            {
                return null;
            }
        }

        public Local resolve(string alias)
        {
            if (string.IsNullOrEmpty(alias)) return null;
            // The cached path is used only if the item there still carries the same id.
            if (found.TryGetValue(alias, out var known) && Matches(known, alias)) return new Local(known).setBookmark(alias);
            if (!Directory.Exists(root.getAbsolute())) return null;
            if (Matches(root.getAbsolute(), alias)) return new Local(root.getAbsolute()).setBookmark(alias);
            // Falls back to a recursive scan of the whole root, which costs time in proportion to
            // the tree size. The first entry that matches wins and is cached.
            foreach (var entry in Directory.EnumerateFileSystemEntries(root.getAbsolute(), "*", SearchOption.AllDirectories))
            {
                if (Matches(entry, alias))
                {
                    found[alias] = entry;
                    return new Local(entry).setBookmark(alias);
                }
            }
            // Drops a stale cache entry once no item under the root carries the id.
            found.TryRemove(alias, out _);
            return null;
        }

        public Local resolve(Path file) => resolve(file.getAlias());

        private static bool Matches(string path, string alias)
        {
            try
            {
                // Only existing items are checked, and an I/O failure while reading the id counts
                // as no match.
                return (File.Exists(path) || Directory.Exists(path)) && ToBookmark(FileEx.GetFileId(path)) == alias;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
