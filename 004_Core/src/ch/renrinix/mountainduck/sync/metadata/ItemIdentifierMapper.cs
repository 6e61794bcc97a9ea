// File ids kept in the metadata: a remote path maps to its item id and back. New ids come from generateIdentifier; a lookup never takes an id
// already given to another file (only updateOrCreate and swap move an id).
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.renrinix.mountainduck.fs;
using com.dd.plist;
using java.util;

namespace ch.renrinix.mountainduck.sync.metadata
{
    /// <summary>
    /// Each mapping is two metadata entries. Under the path, key fileid holds {"fileid": id}; under
    /// the id, key path holds {"Path": absolute path, "Type": "directory" or "file"}. Compound
    /// operations lock on the metadata service instance.
    /// </summary>
    public class ItemIdentifierMapper : FileidMapper
    {
        private readonly Host bookmark;
        private readonly WorkdirRetrieval workdir;
        private readonly MetadataService metadata;

        public ItemIdentifierMapper(Host bookmark, WorkdirRetrieval workdir, MetadataService metadata)
        {
            this.bookmark = bookmark;
            this.workdir = workdir;
            this.metadata = metadata;
        }

        /// <summary>
        /// Returns a fresh random GUID on each call. Overrides may return null: getOrCreate then
        /// returns null unmapped, and updateOrCreate falls back to getOrCreate.
        /// </summary>
        public virtual string generateIdentifier(Path file) => global::System.Guid.NewGuid().ToString();

        public object get(Path file)
        {
            var stored = metadata.read(file, MetadataStorage.Key.fileid)?.get(MetadataStorage.Key.fileid.name());
            // Throws NotfoundException when no fileid entry exists; getOrCreate, updateOrCreate
            // and remove rely on this.
            return stored?.ToString() ?? throw new NotfoundException(file.getAbsolute());
        }

        public object getOrCreate(Path file)
        {
            lock (metadata)
            {
                try
                {
                    return get(file);
                }
                catch (NotfoundException)
                {
                    var id = generateIdentifier(file);
                    // The mapping is written only if no file already owns the new id; either way
                    // the id is returned.
                    if (id != null && metadata.read(id, MetadataStorage.Key.path) == null) Map(file, id);
                    return id;
                }
            }
        }

        public object updateOrCreate(Path file)
        {
            lock (metadata)
            {
                var id = generateIdentifier(file);
                // With no new id to give, the existing id is kept, or one is made as in
                // getOrCreate.
                if (id == null) return getOrCreate(file);
                try
                {
                    var previous = (string)get(file);
                    // Drops the old id's reverse entry so it no longer resolves to this file; Map
                    // then overwrites the forward entry.
                    if (previous != id) metadata.delete(previous, MetadataStorage.Key.path);
                }
                catch (NotfoundException)
                {
                }
                Map(file, id);
                return id;
            }
        }

        public Path reverse(object id) => reverse(id?.ToString());

        public virtual Path reverse(string id)
        {
            var stored = id == null ? null : metadata.read(id, MetadataStorage.Key.path);
            if (stored == null) throw new NotfoundException("No file for id " + id);
            // Any Type other than "directory", or none, gives a file path.
            var type = stored.get("Type")?.ToString() == "directory" ? AbstractPath.Type.directory : AbstractPath.Type.file;
            return new Path(stored.get("Path").ToString(), EnumSet.of(type));
        }

        public void remove(Path file)
        {
            lock (metadata)
            {
                try
                {
                    // The reverse entry goes first, while the forward entry still tells which id
                    // to remove.
                    metadata.delete((string)get(file), MetadataStorage.Key.path);
                }
                catch (NotfoundException)
                {
                }
                metadata.delete(file, MetadataStorage.Key.fileid);
            }
        }

        public object swap(Path file, Path target)
        {
            lock (metadata)
            {
                // Example: /a has id x; swap(/a, /b) removes the fileid entry of /a and maps /b to
                // x, so reverse(x) now gives /b.
                var id = (string)getOrCreate(file);
                metadata.delete(file, MetadataStorage.Key.fileid);
                Map(target, id);
                return id;
            }
        }

        /// <summary>
        /// Writes the forward entry, then the backward one, without a lock of its own; every caller
        /// holds the metadata lock.
        /// </summary>
        private void Map(Path file, string id)
        {
            var forward = new NSDictionary();
            forward.put(MetadataStorage.Key.fileid.name(), id);
            metadata.write(file, MetadataStorage.Key.fileid, forward);
            var backward = new NSDictionary();
            backward.put("Path", file.getAbsolute());
            backward.put("Type", file.isDirectory() ? "directory" : "file");
            metadata.write(id, MetadataStorage.Key.path, backward);
        }
    }
}
