// The metadata kept for each file of a sync folder, addressed by remote path or by item id.
using ch.cyberduck.core;
using com.dd.plist;

namespace ch.renrinix.mountainduck.sync.metadata
{
    public interface MetadataService
    {
        NSDictionary read(object item, MetadataStorage.Key key);

        void write(object item, MetadataStorage.Key key, NSDictionary value);

        void delete(object item, MetadataStorage.Key key);

        void update(object item, MetadataStorage.Key key, NSDictionary add, java.util.Set remove);

        void open(Local root);

        void close();

        void destroy();
    }
}
