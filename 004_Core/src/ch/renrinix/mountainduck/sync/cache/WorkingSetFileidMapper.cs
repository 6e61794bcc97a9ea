// A file id mapper that also drops a removed file from its folder's working set.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.sync.cache
{
    /// <summary>
    /// Every call passes straight through to proxy except remove, which first drops the file from
    /// its parent's working set.
    /// </summary>
    public class WorkingSetFileidMapper : FileidMapper
    {
        private readonly FileidMapper proxy;
        private readonly WorkingSet workingset;

        public WorkingSetFileidMapper(FileidMapper proxy, WorkingSet workingset)
        {
            this.proxy = proxy;
            this.workingset = workingset;
        }

        public object getOrCreate(Path file) => proxy.getOrCreate(file);

        public object updateOrCreate(Path file) => proxy.updateOrCreate(file);

        public Path reverse(object id) => proxy.reverse(id);

        public object get(Path file) => proxy.get(file);

        public void remove(Path file)
        {
            // Needs ids for both the file and its parent. A root file has no parent and is
            // skipped. If either id is missing, the working set is left unchanged and only the
            // proxy removal runs.
            if (!file.isRoot() && proxy.TryGetId(file, out var id) && proxy.TryGetId(file.getParent(), out var parent))
            {
                // The working set is keyed by the parent's id, and the entry is the file's id.
                workingset.remove(parent, id);
            }
            // Comes after the ids have been looked up. Removing first could leave no id for the
            // file.
            proxy.remove(file);
        }

        public object swap(Path file, Path target) => proxy.swap(file, target);

        public string generateIdentifier(Path file) => proxy.generateIdentifier(file);
    }
}
