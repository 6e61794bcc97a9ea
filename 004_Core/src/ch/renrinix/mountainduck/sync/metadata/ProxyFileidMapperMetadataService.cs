// Addresses the metadata of a remote path by the item id the file id mapper keeps for it.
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

        public override NSDictionary read(object item, MetadataStorage.Key key) => base.read(Id(item), key);

        public override void write(object item, MetadataStorage.Key key, NSDictionary value) => base.write(Id(item), key, value);

        public override void delete(object item, MetadataStorage.Key key) => base.delete(Id(item), key);

        public override void update(object item, MetadataStorage.Key key, NSDictionary add, java.util.Set remove) => base.update(Id(item), key, add, remove);
    }
}
