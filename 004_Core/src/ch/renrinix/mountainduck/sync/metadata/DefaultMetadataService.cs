// Metadata in a storage: a remote path is stored under its absolute path, an item id under the id; a dictionary as JSON.
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using ch.cyberduck.core;
using com.dd.plist;

namespace ch.renrinix.mountainduck.sync.metadata
{
    /// <summary>
    /// Values are stored as JSON-encoded UTF-8 bytes. An NSDictionary maps to a JSON object, an
    /// NSNumber to an integer and any other object to its string form; reading reverses this.
    /// </summary>
    public class DefaultMetadataService : MetadataService
    {
        private readonly MetadataStorage storage;

        public DefaultMetadataService(MetadataStorage storage)
        {
            this.storage = storage;
        }

        /// <summary>
        /// Example: a Path /a/b.txt keys as "/a/b.txt", an item id "x" as "x", and null stays null.
        /// </summary>
        protected virtual string toKey(object item) => item switch
        {
            null => null,
            Path p => p.getAbsolute(),
            _ => item.ToString()
        };

        /// <summary>
        /// A missing entry reads as null, and so does a stored JSON null. Stored values are
        /// expected to be objects, since the result is cast to NSDictionary.
        /// </summary>
        public virtual NSDictionary read(object item, MetadataStorage.Key key) =>
            storage.get(toKey(item), key) is { } value ? (NSDictionary)FromJson(JsonNode.Parse(value.array())) : null;

        /// <summary>
        /// A null value is written as the JSON text null, not deleted.
        /// </summary>
        public virtual void write(object item, MetadataStorage.Key key, NSDictionary value) =>
            storage.set(toKey(item), key, java.nio.ByteBuffer.wrap(Encoding.UTF8.GetBytes(ToJson(value)?.ToJsonString() ?? "null")));

        public virtual void delete(object item, MetadataStorage.Key key) => storage.delete(toKey(item), key);

        public virtual void update(object item, MetadataStorage.Key key, NSDictionary add, java.util.Set remove)
        {
            // Held under lock(storage) so concurrent updates through this service on one store do
            // not lose each other's keys.
            lock (storage)
            {
                var merged = new NSDictionary();
                var current = read(item, key);
                if (current != null)
                {
                    foreach (var k in current.allKeys())
                    {
                        // Example: current {a:1,b:2}, remove {a} and add {c:3} give {b:2,c:3}. A
                        // key in both remove and add keeps the added value, since adds come after.
                        if (remove == null || !remove.contains(k)) merged.put(k, current.get(k));
                    }
                }
                if (add != null)
                {
                    foreach (var k in add.allKeys()) merged.put(k, add.get(k));
                }
                // An empty result deletes the entry rather than storing {}.
                if (merged.count() == 0) delete(item, key);
                else write(item, key, merged);
            }
        }

        /// <summary>
        /// root is not used; the storage opens itself.
        /// </summary>
        public virtual void open(Local root) => storage.open();

        public virtual void close() => storage.close();

        public virtual void destroy() => storage.destroy();

        private static JsonNode ToJson(NSObject value)
        {
            switch (value)
            {
                case NSDictionary d:
                    var o = new JsonObject();
                    foreach (var k in d.allKeys()) o[k] = ToJson(d.get(k));
                    return o;
                case NSNumber n:
                    // Numbers are stored as long integers.
                    return JsonValue.Create(n.longValue());
                case null:
                    return null;
                default:
                    // Anything else, such as an NSString, becomes a JSON string of its ToString.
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
                // Only JSON numbers come back as NSNumber; other values are read as strings.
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
