// Metadata kept in a file: item -> key -> bytes, loaded on open and written back on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.sync.metadata
{
    /// <summary>
    /// The whole store is one JSON file of item, then key name, then bytes, with byte arrays as
    /// base64 strings. Every change rewrites the file, and all access locks on the Local instance.
    /// </summary>
    public class KeyValueStoreMetadataStorage : MetadataStorage
    {
        private readonly Local file;
        /// <summary>
        /// Replaced wholesale by Load. Item keys are item.ToString() and inner keys are Key.name().
        /// </summary>
        private Dictionary<string, Dictionary<string, byte[]>> items = new Dictionary<string, Dictionary<string, byte[]>>();
        /// <summary>
        /// Set once the map reflects the file, so Load reads the disk at most once until open
        /// resets it.
        /// </summary>
        private bool loaded;

        public KeyValueStoreMetadataStorage(Local file)
        {
            this.file = file;
        }

        public java.nio.ByteBuffer get(object item, MetadataStorage.Key key)
        {
            lock (file)
            {
                Load();
                // A null item or a missing entry returns null.
                return item != null && items.TryGetValue(item.ToString(), out var keys) && keys.TryGetValue(key.name(), out var value) ? java.nio.ByteBuffer.wrap(value) : null;
            }
        }

        public void set(object item, MetadataStorage.Key key, java.nio.ByteBuffer value)
        {
            // A null item is ignored rather than stored.
            if (item == null) return;
            lock (file)
            {
                Load();
                if (!items.TryGetValue(item.ToString(), out var keys)) items[item.ToString()] = keys = new Dictionary<string, byte[]>();
                keys[key.name()] = value.array();
                Save();
            }
        }

        public void delete(object item, MetadataStorage.Key key)
        {
            if (item == null) return;
            lock (file)
            {
                Load();
                if (items.TryGetValue(item.ToString(), out var keys) && keys.Remove(key.name()))
                {
                    // An item with no keys left is removed, so list and the file never hold empty
                    // items.
                    if (keys.Count == 0) items.Remove(item.ToString());
                    // Saves only when something was removed.
                    Save();
                }
            }
        }

        public java.util.Set list(MetadataStorage.Key key)
        {
            lock (file)
            {
                Load();
                var result = new java.util.HashSet();
                foreach (var item in items)
                {
                    // Collects the item strings that have an entry under the key.
                    if (item.Value.ContainsKey(key.name())) result.add(item.Key);
                }
                return result;
            }
        }

        public MetadataStorage open()
        {
            lock (file)
            {
                // Forces a reread of the file, replacing the in-memory map.
                loaded = false;
                Load();
            }
            return this;
        }

        public void close()
        {
            lock (file)
            {
                // Nothing to write when nothing was loaded.
                if (loaded) Save();
            }
        }

        public void destroy()
        {
            lock (file)
            {
                items.Clear();
                // Marked loaded so the emptied map is used instead of a reload; a later set writes
                // the file again.
                loaded = true;
                if (File.Exists(file.getAbsolute())) File.Delete(file.getAbsolute());
            }
        }

        private void Load()
        {
            if (loaded) return;
            loaded = true;
            // A missing file, or a file holding JSON null, starts an empty map.
            items = File.Exists(file.getAbsolute())
                ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, byte[]>>>(File.ReadAllText(file.getAbsolute())) ?? new Dictionary<string, Dictionary<string, byte[]>>()
                : new Dictionary<string, Dictionary<string, byte[]>>();
        }

        private void Save()
        {
            // Creates the parent folder so the first save into a new folder succeeds.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file.getAbsolute())!);
            File.WriteAllText(file.getAbsolute(), JsonSerializer.Serialize(items));
        }
    }
}
