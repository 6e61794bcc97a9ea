// Stand-in for the Explorer command host: a context menu command over Explorer's selection, each item resolved to the mounted filesystem that holds it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ch.Renrinix.Mountainduck.Cloudfiles;
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;

namespace winrt.shell.ExplorerCommands
{
    /// <summary>
    /// Base for Explorer context menu commands: the constructor groups the selection by mounted
    /// filesystem once, and subclasses supply title, icon, flags, state and action.
    /// </summary>
    public abstract class ExplorerCommand : IExplorerCommand
    {
        /// <summary>
        /// Group key for selected paths under no mount, because dictionary keys can't be null.
        /// </summary>
        public static readonly object KEY_FSNOTFOUND = new object();

        protected ExplorerCommand(object parent, IEnumerable<string> selection)
        {
            Parent = parent;
            var items = new List<CachedFilesystemItem>();
            var lookup = new Dictionary<object, List<CachedFilesystemItem>>();
            foreach (var fullPath in selection) {
                var filesystem = FilesystemMountRegistry.get().lookup(fullPath);
                // Paths outside any mount get no remote Path; mounted ones are mapped onto the
                // remote tree by Resolve.
                var item = new CachedFilesystemItem(filesystem, filesystem == null ? new ShellItem(fullPath, LocalFactory.get(fullPath), null) : Resolve(filesystem, fullPath));
                // Only mounted items enter SelectedItems; unmounted ones still appear in
                // ItemLookup under KEY_FSNOTFOUND.
                if (filesystem != null) {
                    items.Add(item);
                }
                var key = (object)filesystem ?? KEY_FSNOTFOUND;
                if (!lookup.TryGetValue(key, out var group)) {
                    lookup[key] = group = new List<CachedFilesystemItem>();
                }
                group.Add(item);
            }
            SelectedItems = items;
            ItemLookup = lookup;
        }

        /// <summary>
        /// Reuses the parent command's selection and groups without looking the paths up again.
        /// </summary>
        protected ExplorerCommand(ExplorerCommand inherit)
        {
            Parent = inherit.Parent;
            SelectedItems = inherit.SelectedItems;
            ItemLookup = inherit.ItemLookup;
        }

        public object Parent { get; }

        public IReadOnlyList<CachedFilesystemItem> SelectedItems { get; }

        public IReadOnlyDictionary<object, List<CachedFilesystemItem>> ItemLookup { get; }

        /// <summary>
        /// Yields only CloudFilesFilesystem groups; the KEY_FSNOTFOUND group and other filesystem
        /// types are skipped.
        /// </summary>
        public IEnumerable<(CloudFilesFilesystem, IEnumerable<ShellItem>)> FilesystemItems =>
            ItemLookup.Where(e => e.Key is CloudFilesFilesystem).Select(e => ((CloudFilesFilesystem)e.Key, e.Value.Select(i => i.Item)));

        public abstract string Title { get; }

        public abstract string Icon { get; }

        public abstract string Tooltip { get; }

        public abstract Flags Flags { get; }

        /// <summary>
        /// Recomputed by GetState on every read.
        /// </summary>
        public State State => GetState();

        public abstract void Invoke();

        public virtual IEnumerable<IExplorerCommand> SubCommands() => Enumerable.Empty<IExplorerCommand>();

        protected abstract State GetState();

        private static ShellItem Resolve(Filesystem filesystem, string fullPath)
        {
            var relative = System.IO.Path.GetRelativePath(filesystem.getMountpoint().getAbsolute(), fullPath).Replace('\\', '/');
            var workdir = filesystem.getOperations().getWorkdir().getAbsolute().TrimEnd('/');
            // An existing local directory maps to a remote directory; anything else, including a
            // missing path, maps to a file.
            var type = java.util.EnumSet.of(Directory.Exists(fullPath) ? AbstractPath.Type.directory : AbstractPath.Type.file);
            // Example: mountpoint D:\ with workdir /home and item D:\docs\a.txt gives relative
            // docs/a.txt and path /home/docs/a.txt. The mountpoint itself gives "." and maps to
            // /home, or to / when a root workdir was trimmed to empty.
            var path = relative == "." ? new ch.cyberduck.core.Path(workdir.Length == 0 ? "/" : workdir, type) : new ch.cyberduck.core.Path(workdir + "/" + relative, type);
            return new ShellItem(fullPath, LocalFactory.get(fullPath), path);
        }
    }
}
