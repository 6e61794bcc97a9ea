// Keeps written metadata in memory for readers and hands the writes on to the service below.
using System.Collections.Concurrent;
using com.dd.plist;

namespace ch.renrinix.mountainduck.sync.metadata
{
    public class WriteBehindMetadataService : ProxyMetadataService
    {
        /// <summary>
        /// Holds the last written dictionary per item and key name. Entries stay until that item
        /// and key are deleted or updated, or the service is closed or destroyed.
        /// </summary>
        private readonly ConcurrentDictionary<(string, string), NSDictionary> written = new ConcurrentDictionary<(string, string), NSDictionary>();

        public WriteBehindMetadataService(MetadataService proxy) : base(proxy)
        {
        }

        /// <summary>
        /// A Path is keyed as "path:" plus its absolute path and any other item by ToString, so a
        /// path never shares an entry with an id string.
        /// </summary>
        private static (string, string) Key(object item, MetadataStorage.Key key) =>
            (item is ch.cyberduck.core.Path p ? "path:" + p.getAbsolute() : item?.ToString(), key.name());

        /// <summary>
        /// A cached value wins; otherwise the read goes to the service below.
        /// </summary>
        public override NSDictionary read(object item, MetadataStorage.Key key) =>
            written.TryGetValue(Key(item, key), out var value) ? value : base.read(item, key);

        public override void write(object item, MetadataStorage.Key key, NSDictionary value)
        {
            // Cached before passing on, so readers see the value even while the write below is
            // running.
            written[Key(item, key)] = value;
            base.write(item, key, value);
        }

        public override void delete(object item, MetadataStorage.Key key)
        {
            written.TryRemove(Key(item, key), out _);
            base.delete(item, key);
        }

        public override void update(object item, MetadataStorage.Key key, NSDictionary add, java.util.Set remove)
        {
            // Dropped, not merged, so the next read fetches the merged result from below.
            written.TryRemove(Key(item, key), out _);
            base.update(item, key, add, remove);
        }

        public override void close()
        {
            // Cleared so nothing written before close is served afterwards.
            written.Clear();
            base.close();
        }

        public override void destroy()
        {
            written.Clear();
            base.destroy();
        }
    }
}
