// Addresses the metadata of a remote path by the item id the file id mapper keeps for it; reading or deleting never makes a new id.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;
using com.dd.plist;

namespace ch.renrinix.mountainduck.sync.metadata
{
    public class ProxyFileidMapperMetadataService : ProxyMetadataService
    {
        private readonly FileidMapper fileid;

        public ProxyFileidMapperMetadataService(MetadataService proxy, FileidMapper fileid) : base(proxy)
        {
            this.fileid = fileid;
        }

        private object Id(object item) => item is Path p ? fileid.getOrCreate(p)?.ToString() : item;

        private object Known(object item) => item is Path p ? (fileid.TryGetId(p, out var id) ? id : null) : item;

        public override NSDictionary read(object item, MetadataStorage.Key key) => Known(item) is { } id ? base.read(id, key) : null;

        public override void write(object item, MetadataStorage.Key key, NSDictionary value) => base.write(Id(item), key, value);

        public override void delete(object item, MetadataStorage.Key key)
        {
            if (Known(item) is { } id) base.delete(id, key);
        }

        public override void update(object item, MetadataStorage.Key key, NSDictionary add, java.util.Set remove) => base.update(Id(item), key, add, remove);
    }
}
