// Selective sync: a file is kept locally when it or one of its parent folders is marked for sync in the metadata.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.metadata;

namespace ch.renrinix.mountainduck.sync.option
{
    public class SelectiveSyncOption : SyncOption
    {
        private readonly FilesystemOperations operations;
        private readonly MetadataService metadata;

        public SelectiveSyncOption(FilesystemOperations operations, MetadataService metadata)
        {
            this.operations = operations;
            this.metadata = metadata;
        }

        public bool include(Path file)
        {
            for (var p = file; ; p = p.getParent())
            {
                if (metadata.read(p, MetadataStorage.Key.sync) != null) return true;
                if (p.isRoot()) return false;
            }
        }
    }
}
