// Hands every cache call on to another CacheCallbacks; subclasses change single calls.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs.buffer;
using ch.renrinix.mountainduck.service;
using java.util;

namespace ch.renrinix.mountainduck.sync.cache
{
    /// <summary>
    /// Base for decorators. Every call goes to proxy unless a subclass overrides it, and the shared
    /// proxy field lets subclasses reach the wrapped callbacks directly.
    /// </summary>
    public class ProxyCacheCallbacks : CacheCallbacks
    {
        protected readonly CacheCallbacks proxy;

        public ProxyCacheCallbacks(CacheCallbacks proxy)
        {
            this.proxy = proxy;
        }

        public virtual Local find(Path file) => proxy.find(file);
        public virtual List list(Path directory) => proxy.list(directory);
        /// <summary>
        /// Skip and limit are passed to proxy as given rather than built from this.list(directory).
        /// Overriding list(directory) therefore does not change paged results.
        /// </summary>
        public virtual List list(Path directory, int skip, int limit) => proxy.list(directory, skip, limit);
        public virtual void materialize(Path file, Local temp, Local destination) => proxy.materialize(file, temp, destination);
        /// <summary>
        /// Forwarded straight to proxy. Subclasses that override only the temporary-file form never
        /// see buffered content.
        /// </summary>
        public virtual void materialize(Path file, MarkerBuffer buffer, Local destination) => proxy.materialize(file, buffer, destination);
        /// <summary>
        /// Calls this class's own virtual timestamped delete with the current time in milliseconds,
        /// not proxy.delete(file). A subclass that overrides only delete(long, Path) therefore
        /// catches both forms.
        /// </summary>
        public virtual Set delete(Path file) => delete(java.lang.System.currentTimeMillis(), file);
        public virtual Set delete(long timestamp, Path file) => proxy.delete(timestamp, file);
        public virtual void truncate(Path file) => proxy.truncate(file);
        /// <summary>
        /// Routes through the virtual two-argument overload with Change.changed, so overriding that
        /// one overload covers both invalidate calls.
        /// </summary>
        public virtual void invalidate(Path file) => invalidate(file, ReloadService.Change.changed);
        public virtual void invalidate(Path file, ReloadService.Change change) => proxy.invalidate(file, change);
        public virtual bool setattr(Path file, PathAttributes attributes, bool deletelocalonly) => proxy.setattr(file, attributes, deletelocalonly);
        public virtual PathAttributes getattr(Path file) => proxy.getattr(file);
        public virtual bool placeholder(Path file, PathAttributes attributes) => proxy.placeholder(file, attributes);
        public virtual bool rename(Path file, Path target) => proxy.rename(file, target);
    }
}
