// The working set kept in the metadata of each folder.
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.sync.metadata;
using com.dd.plist;

namespace ch.renrinix.mountainduck.sync.cache
{
    /// <summary>
    /// Stores each folder's working set in the parent's metadata under the workingset key. It is
    /// kept as a dictionary that maps each item id to the name of its last change.
    /// </summary>
    public class ContentsWorkingSet : WorkingSet
    {
        private readonly MetadataService metadata;

        public ContentsWorkingSet(MetadataService metadata)
        {
            this.metadata = metadata;
        }

        public java.util.Set list(string parent)
        {
            var items = new java.util.HashSet();
            // Only the dictionary's keys, the item ids, are returned. The stored change names are
            // not read here.
            foreach (var key in MetadataStorage.wrap(metadata.read(parent, MetadataStorage.Key.workingset)).allKeys()) items.add(key);
            return items;
        }

        public void write(string parent, string item, ReloadService.Change change)
        {
            var entry = new NSDictionary();
            // The value is the change's enum name, for example "changed" for
            // ReloadService.Change.changed.
            entry.put(item, change.name());
            // Sends just this one entry with an empty removal set, so no other item of the folder
            // is named for removal.
            metadata.update(parent, MetadataStorage.Key.workingset, entry, java.util.Collections.EMPTY_SET);
        }

        public void remove(string parent, string item)
        {
            var identifiers = new java.util.HashSet();
            identifiers.add(item);
            // Removal sends no entries and names only this item id in the removal set.
            metadata.update(parent, MetadataStorage.Key.workingset, new NSDictionary(), identifiers);
        }
    }
}
