// The lock id of a file as kept in its metadata.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.sync.metadata;

namespace ch.renrinix.mountainduck.sync.@lock
{
    public class MetadataLockQueueCallback
    {
        private readonly MetadataService metadata;

        public MetadataLockQueueCallback(MetadataService metadata)
        {
            this.metadata = metadata;
        }

        public string getLock(Path file) => metadata.read(file, MetadataStorage.Key.lockid)?.get(MetadataStorage.Key.lockid.name())?.ToString();
    }
}
