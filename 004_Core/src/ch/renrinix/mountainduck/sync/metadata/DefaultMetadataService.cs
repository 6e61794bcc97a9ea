// Metadata in a storage: a remote path is stored under its absolute path, an item id under the id.
using ch.cyberduck.core;
using com.dd.plist;

namespace ch.renrinix.mountainduck.sync.metadata
{
    public class DefaultMetadataService : MetadataService
    {
        private readonly MetadataStorage storage;

        public DefaultMetadataService(MetadataStorage storage)
        {
            this.storage = storage;
        }

        protected virtual string toKey(object item) => item switch
        {
            null => null,
            Path p => p.getAbsolute(),
            _ => item.ToString()
        };

        public virtual NSDictionary read(object item, MetadataStorage.Key key) => storage.read(toKey(item), key);

        public virtual void write(object item, MetadataStorage.Key key, NSDictionary value) => storage.write(toKey(item), key, value);

        public virtual void delete(object item, MetadataStorage.Key key) => storage.delete(toKey(item), key);

        public virtual void update(object item, MetadataStorage.Key key, NSDictionary add, java.util.Set remove)
        {
            lock (storage)
            {
                var merged = new NSDictionary();
                var current = read(item, key);
                if (current != null)
                {
                    foreach (var k in current.allKeys())
                    {
                        if (remove == null || !remove.contains(k)) merged.put(k, current.get(k));
                    }
                }
                if (add != null)
                {
                    foreach (var k in add.allKeys()) merged.put(k, add.get(k));
                }
                if (merged.count() == 0) delete(item, key);
                else write(item, key, merged);
            }
        }

        public virtual void open(Local root) => storage.open();

        public virtual void close() => storage.close();

        public virtual void destroy() => storage.destroy();
    }
}
