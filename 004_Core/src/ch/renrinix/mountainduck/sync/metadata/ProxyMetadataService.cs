// Hands every metadata call on to another metadata service.
using ch.cyberduck.core;
using com.dd.plist;

namespace ch.renrinix.mountainduck.sync.metadata
{
    /// <summary>
    /// Base of the metadata decorators, such as write-behind caching and file id addressing. Every
    /// method is virtual and forwards its call unchanged, so a subclass overrides only what it
    /// changes. open, close and destroy also pass down, so the store at the bottom of the chain is
    /// opened and released.
    /// </summary>
    public class ProxyMetadataService : MetadataService
    {
        protected readonly MetadataService proxy;

        public ProxyMetadataService(MetadataService proxy)
        {
            this.proxy = proxy;
        }

        public virtual NSDictionary read(object item, MetadataStorage.Key key) => proxy.read(item, key);

        public virtual void write(object item, MetadataStorage.Key key, NSDictionary value) => proxy.write(item, key, value);

        public virtual void delete(object item, MetadataStorage.Key key) => proxy.delete(item, key);

        public virtual void update(object item, MetadataStorage.Key key, NSDictionary add, java.util.Set remove) => proxy.update(item, key, add, remove);

        public virtual void open(Local root) => proxy.open(root);

        public virtual void close() => proxy.close();

        public virtual void destroy() => proxy.destroy();
    }
}
