// Indexes a folder and then every cached subfolder below it.
using System.IO;
using ch.cyberduck.core;
using ch.cyberduck.core.threading;
using java.util;
using Path = ch.cyberduck.core.Path;

namespace ch.renrinix.mountainduck.sync.quota
{
    public class RecursiveLocalCacheIndexer : ProxyLocalCacheIndexer
    {
        private readonly ch.renrinix.mountainduck.fs.MountResolver resolver;

        public RecursiveLocalCacheIndexer(LocalCacheIndexer proxy) : this(proxy, null)
        {
        }

        public RecursiveLocalCacheIndexer(LocalCacheIndexer proxy, ch.renrinix.mountainduck.fs.MountResolver resolver) : base(proxy)
        {
            this.resolver = resolver;
        }

        /// <summary>
        /// Wraps the strategy so that each visited subfolder is indexed again through this indexer,
        /// which wraps it again at every level below.
        /// </summary>
        public override void index(Path directory, LocalCacheQuotaStrategy strategy, ThreadPool.Priority priority)
        {
            base.index(directory, new Recursing(this, directory, strategy, priority), priority);
        }

        private sealed class Recursing : LocalCacheQuotaStrategy
        {
            private readonly RecursiveLocalCacheIndexer indexer;
            private readonly Path parent;
            private readonly LocalCacheQuotaStrategy strategy;
            private readonly ThreadPool.Priority priority;

            public Recursing(RecursiveLocalCacheIndexer indexer, Path parent, LocalCacheQuotaStrategy strategy, ThreadPool.Priority priority)
            {
                this.indexer = indexer;
                this.parent = parent;
                this.strategy = strategy;
                this.priority = priority;
            }

            /// <summary>
            /// The strategy sees folders as well as files. For example, indexing /a with entries
            /// /a/f and /a/b visits both and then indexes /a/b.
            /// </summary>
            public void visit(Path file)
            {
                strategy.visit(file);
                // The check against the parent stops a listing that includes the folder itself
                // from indexing that folder again endlessly. With a synchronous proxy the
                // recursion is as deep as the tree.
                if (file.isDirectory() && !file.Equals(parent)) indexer.index(file, strategy, priority);
            }
        }
    }
}
