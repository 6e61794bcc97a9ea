// Metadata kept in a file: item -> key -> dictionary, loaded on open and written back on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using ch.cyberduck.core;
using com.dd.plist;

namespace ch.renrinix.mountainduck.sync.metadata
{
    public class KeyValueStoreMetadataStorage : MetadataStorage
    {
        private readonly Local file;
        private readonly Dictionary<string, Dictionary<string, NSDictionary>> items = new Dictionary<string, Dictionary<string, NSDictionary>>();
        private bool loaded;

        public KeyValueStoreMetadataStorage(Local file)
        {
            this.file = file;
        }

        public NSDictionary read(string item, MetadataStorage.Key key)
        {
            lock (items)
            {
                Load();
                return item != null && items.TryGetValue(item, out var keys) && keys.TryGetValue(key.name(), out var value) ? value : null;
            }
        }

        public void write(string item, MetadataStorage.Key key, NSDictionary value)
        {
            if (item == null) return;
            lock (items)
            {
                Load();
                if (!items.TryGetValue(item, out var keys)) items[item] = keys = new Dictionary<string, NSDictionary>();
                keys[key.name()] = value;
                Save();
            }
        }

        public void delete(string item, MetadataStorage.Key key)
        {
            if (item == null) return;
            lock (items)
            {
                Load();
                if (items.TryGetValue(item, out var keys) && keys.Remove(key.name()))
                {
                    if (keys.Count == 0) items.Remove(item);
                    Save();
                }
            }
        }

        public void open()
        {
            lock (items)
            {
                loaded = false;
                Load();
            }
        }

        public void close()
        {
            lock (items)
            {
                if (loaded) Save();
            }
        }

        public void destroy()
        {
            lock (items)
            {
                items.Clear();
                loaded = true;
                if (File.Exists(file.getAbsolute())) File.Delete(file.getAbsolute());
            }
        }

        private void Load()
        {
            if (loaded) return;
            loaded = true;
            items.Clear();
            if (!File.Exists(file.getAbsolute())) return;
            var root = JsonNode.Parse(File.ReadAllText(file.getAbsolute()))?.AsObject();
            if (root == null) return;
            foreach (var item in root)
            {
                var keys = items[item.Key] = new Dictionary<string, NSDictionary>();
                foreach (var key in item.Value!.AsObject()) keys[key.Key] = (NSDictionary)FromJson(key.Value);
            }
        }

        private void Save()
        {
            var root = new JsonObject();
            foreach (var item in items)
            {
                var keys = new JsonObject();
                foreach (var key in item.Value) keys[key.Key] = ToJson(key.Value);
                root[item.Key] = keys;
            }
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file.getAbsolute())!);
            File.WriteAllText(file.getAbsolute(), root.ToJsonString());
        }

        private static JsonNode ToJson(NSObject value)
        {
            switch (value)
            {
                case NSDictionary d:
                    var o = new JsonObject();
                    foreach (var k in d.allKeys()) o[k] = ToJson(d.get(k));
                    return o;
                case NSNumber n:
                    return JsonValue.Create(n.longValue());
                case null:
                    return null;
                default:
                    return JsonValue.Create(value.ToString());
            }
        }

        private static NSObject FromJson(JsonNode node)
        {
            switch (node)
            {
                case JsonObject o:
                    var d = new NSDictionary();
                    foreach (var e in o) d.put(e.Key, FromJson(e.Value));
                    return d;
                case JsonValue v when v.GetValueKind() == JsonValueKind.Number:
                    return new NSNumber(v.GetValue<long>());
                case null:
                    return null;
                default:
                    return new NSString(node.GetValue<string>());
            }
        }
    }
}
