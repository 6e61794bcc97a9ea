// Applies a remote folder listing to the local cache while it arrives, and removes what the finished listing no longer has.
using System.Collections.Generic;
using ch.cyberduck.core;
using ch.cyberduck.core.synchronization;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.indexer;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.metadata;
using ch.renrinix.mountainduck.sync.option;
using ch.renrinix.mountainduck.sync.queue;
using ch.renrinix.mountainduck.sync.status;

namespace ch.renrinix.mountainduck.sync
{
    public class SyncListProgressListener : FilesystemListProgressListener
    {
        private readonly Host bookmark;
        private readonly Path directory;
        private readonly SyncOption option;
        private readonly MetadataService metadata;
        private readonly FilesystemListProgressListener proxy;
        private readonly QueueReadSubmitter submitter;
        private readonly IndexerCallback callback;
        private readonly CacheCallbacks callbacks;
        private readonly FilesystemOperations operations;
        private readonly DirectoryIndexer.Action action;
        private readonly PlaceholderStatusService placeholders;
        private readonly ComparisonService comparison;
        /// <summary>
        /// Names of every child seen in any chunk of this listing. finish treats any cached child
        /// whose name is not here as removed. Matching is by name only, and a name repeated across
        /// chunks counts once.
        /// </summary>
        private readonly HashSet<string> listed = new HashSet<string>();

        public SyncListProgressListener(Host bookmark, Path directory, SyncOption option, MetadataService metadata, FilesystemListProgressListener proxy,
            QueueReadSubmitter submitter, IndexerCallback callback, CacheCallbacks callbacks, FilesystemOperations operations, DirectoryIndexer.Action action,
            PlaceholderStatusService placeholders, ComparisonService comparison)
        {
            this.bookmark = bookmark;
            this.directory = directory;
            this.option = option;
            this.metadata = metadata;
            this.proxy = proxy;
            this.submitter = submitter;
            this.callback = callback;
            this.callbacks = callbacks;
            this.operations = operations;
            this.action = action;
            this.placeholders = placeholders;
            this.comparison = comparison;
        }

        public void chunk(Path folder, java.util.List list)
        {
            // A resolver is built for each chunk from the same operations. CacheReconciler.Child
            // uses it to place each child locally.
            var resolver = new FilesystemMountResolver(operations);
            foreach (Path child in list)
            {
                // The name is recorded before reconciling, so the child counts as listed at finish
                // however its reconcile turns out.
                listed.Add(child.getName());
                CacheReconciler.Child(child, resolver, callbacks, metadata, option, submitter);
                // Folders rejected by option are still reconciled as entries of this folder, but
                // their own contents are not indexed.
                if (child.isDirectory() && option.include(child)) callback.index(child, submitter, callbacks);
            }
            // The proxy sees the chunk only after the local cache already reflects it.
            proxy.chunk(folder, list);
        }

        public void finish(Path folder)
        {
            // Runs only once, after all chunks, because it needs the complete set of names.
            // Calling it earlier would remove children that arrive in later chunks.
            CacheReconciler.Removed(folder, listed, callbacks);
            // The folder's placeholder metadata entry is dropped only after its whole listing has
            // been applied.
            metadata.delete(folder, MetadataStorage.Key.placeholder);
            // Forwarded last, so the proxy's finish runs after the cache cleanup is done.
            proxy.finish(folder);
        }

        public Path next() => proxy.next();

        public void @await() => proxy.@await();
    }
}
