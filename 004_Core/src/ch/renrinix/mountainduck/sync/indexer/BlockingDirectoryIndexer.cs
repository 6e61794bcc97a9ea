// Lists a remote folder on the calling thread and brings its cached children in step; included subfolders are handed on to the callback.
using System.Collections.Generic;
using ch.cyberduck.core;
using ch.cyberduck.core.threading;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.indexer;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.@lock;
using ch.renrinix.mountainduck.sync.metadata;
using ch.renrinix.mountainduck.sync.option;
using ch.renrinix.mountainduck.sync.queue;
using ch.renrinix.mountainduck.sync.status;

namespace ch.renrinix.mountainduck.sync.indexer
{
    /// <summary>
    /// Lists a folder synchronously and drains it. It reconciles each child and then removes cached
    /// children that are no longer listed. After that it clears the placeholder key and reloads.
    /// Only then does it hand included subfolders to the callback. pause and resume only flip a
    /// flag and return futures that are already complete.
    /// </summary>
    public class BlockingDirectoryIndexer : DirectoryIndexer
    {
        private readonly Controller controller;
        private readonly SyncOption option;
        private readonly FilesystemSessionPool pool;
        private readonly FilesystemDirectoryGenerations generations;
        private readonly MetadataService metadata;
        private readonly MountResolver resolver;
        private readonly FilesystemOperations operations;
        private readonly SyncOperations sync;
        private readonly PlaceholderStatusService placeholders;
        private readonly FilesystemOperationsReachability reachability;
        private readonly PathLock @lock;
        /// <summary>
        /// Volatile because pause, resume and shutdown may run on threads other than index. The
        /// preference is read once, when the indexer is built.
        /// </summary>
        private volatile bool paused = ch.cyberduck.core.preferences.PreferencesFactory.get().getBoolean("fs.sync.queue.paused");

        public BlockingDirectoryIndexer(Controller controller, SyncOption option, FilesystemSessionPool pool, FilesystemDirectoryGenerations generations,
            MetadataService metadata, MountResolver resolver, FilesystemOperations operations, SyncOperations sync, PlaceholderStatusService placeholders,
            FilesystemOperationsReachability reachability, PathLock @lock)
        {
            this.controller = controller;
            this.option = option;
            this.pool = pool;
            this.generations = generations;
            this.metadata = metadata;
            this.resolver = resolver;
            this.operations = operations;
            this.sync = sync;
            this.placeholders = placeholders;
            this.reachability = reachability;
            this.@lock = @lock;
        }

        public void index(Path directory, IndexerCallback callback, QueueReadSubmitter submitter, CacheCallbacks callbacks, ReloadService reload, ThreadPool.Priority priority)
        {
            // While paused, the call returns at once. Nothing is listed, and nothing is kept to
            // retry later.
            if (paused) return;
            var listing = new DequeFilesystemListProgressListener(operations.getHost());
            // Fills the listener with the listing. next then hands children back one at a time
            // until it returns null.
            operations.list(directory, listing);
            var listed = new HashSet<string>();
            var folders = new List<Path>();
            Path child;
            while ((child = listing.next()) != null)
            {
                // The recorded names decide which cached children count as removed.
                listed.Add(child.getName());
                CacheReconciler.Child(child, resolver, callbacks, metadata, option, submitter);
                // Subfolders are collected rather than indexed at once, so the callback sees them
                // only after this folder is reconciled and reloaded.
                if (child.isDirectory() && option.include(child)) folders.Add(child);
            }
            // Runs after the loop, so it works from the complete set of names.
            CacheReconciler.Removed(directory, listed, callbacks);
            metadata.delete(directory, MetadataStorage.Key.placeholder);
            // Reloads the folder and its resolved local location once the cache matches the
            // listing.
            reload.reload(directory, resolver.resolve(directory));
            // Whether subfolders are indexed further is up to the callback.
            foreach (var folder in folders) callback.index(folder, submitter, callbacks);
        }

        /// <summary>
        /// Runs the same indexing, but through a DisabledReloadService and at normal priority.
        /// </summary>
        public void cache(Path directory, QueueReadSubmitter submitter, CacheCallbacks callbacks, IndexerCallback callback) =>
            index(directory, callback, submitter, callbacks, new DisabledReloadService(), ThreadPool.Priority.norm);

        /// <summary>
        /// The cause is not used, and the status reported is always paused.
        /// </summary>
        public java.util.concurrent.Future pause(Filesystem.Pause cause) => pause(DirectoryIndexer.Status.paused);

        /// <summary>
        /// Sets the flag and returns a completed future with the given status. An index already
        /// past its check keeps running; only later calls return early.
        /// </summary>
        public java.util.concurrent.Future pause(DirectoryIndexer.Status status)
        {
            paused = true;
            return java.util.concurrent.CompletableFuture.completedFuture(status);
        }

        public java.util.concurrent.Future resume(Filesystem.Resume cause)
        {
            // Lets the next index call list again. Calls that returned early while paused are not
            // repeated.
            paused = false;
            return java.util.concurrent.CompletableFuture.completedFuture(DirectoryIndexer.Status.running);
        }

        /// <summary>
        /// Has the same effect as pause, and a later resume clears it.
        /// </summary>
        public void shutdown() => paused = true;

        // Nothing waits here: a folder is indexed on the caller's thread.
        public DirectoryIndexer.Stats getStats() => DirectoryIndexer.Stats.IDLE;
    }
}
