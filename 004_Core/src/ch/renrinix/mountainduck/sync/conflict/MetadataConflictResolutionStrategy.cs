// Compares the attributes of a file kept in its metadata when it was last synced with the current remote ones.
using ch.cyberduck.core;
using ch.cyberduck.core.serializer;
using ch.cyberduck.core.synchronization;
using ch.renrinix.mountainduck.sync.metadata;

namespace ch.renrinix.mountainduck.sync.conflict
{
    public class MetadataConflictResolutionStrategy
    {
        private readonly ComparisonService comparison;
        private readonly MetadataService metadata;

        public MetadataConflictResolutionStrategy(ComparisonService comparison, MetadataService metadata)
        {
            this.comparison = comparison ?? new DefaultComparisonService();
            this.metadata = metadata;
        }

        public Comparison resolve(AbstractPath.Type type, Path file, PathAttributes remote)
        {
            var stored = metadata.read(file, MetadataStorage.Key.metadata);
            return comparison.compare(type, stored == null ? null : new PathAttributesDictionary().deserialize(stored), remote);
        }
    }
}
