/*
 * Registers or reopens a Windows Cloud Files sync root for a bookmark and acts as the filesystem
 * operations layer between the shell and the mount's sync services. The constructor builds a sync
 * queue, a layered chain of sync operations, a directory indexer and a local cache quota indexer.
 * All of them share the same metadata service, cache callbacks and session pool. open starts these
 * services in order and only then marks the root as in sync, and close shuts them down again.
 * Callbacks such as rename, delete, mkdir and setattr update file identifiers and metadata before
 * handing the change to the sync chain, while lock and unlock go through the session pool and a
 * per-file open handle counter decides when a lock is requested or released.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text.Json;
using System.Threading;
using CfWrapper;
using Ch.Renrinix.Mountainduck.Core.Fs;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.io;
using ch.cyberduck.core.local;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.transfer;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.fs.badge;
using ch.renrinix.mountainduck.indexer;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.sync;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.history;
using ch.renrinix.mountainduck.sync.indexer;
using ch.renrinix.mountainduck.sync.@lock;
using ch.renrinix.mountainduck.sync.metadata;
using ch.renrinix.mountainduck.sync.option;
using ch.renrinix.mountainduck.sync.queue;
using ch.renrinix.mountainduck.sync.quota;
using ch.renrinix.mountainduck.sync.status;
using com.dd.plist;
using org.apache.logging.log4j;
using org.apache.logging.log4j.message;
using Windows.Storage;
using Windows.Storage.Provider;
using Collections = java.util.Collections;
using EnumSet = java.util.EnumSet;
using Future = java.util.concurrent.Future;
using Long = java.lang.Long;
using Path = ch.cyberduck.core.Path;
using ThreadPool = ch.cyberduck.core.threading.ThreadPool;
using TransferStatus = ch.cyberduck.core.transfer.TransferStatus;

namespace Ch.Renrinix.Mountainduck.Cloudfiles
{
    /// <summary>
    /// Calls not overridden here go to the wrapped FilesystemOperations passed to the base
    /// constructor. The instance also receives sync queue and indexer events, because the
    /// constructor passes itself as listener to the queue and the rescheduling indexer.
    /// </summary>
    public class CloudFilesFilesystemOperations : ProxyFilesystemOperations,
                    SyncQueue.Listener, DirectoryIndexer.Listener
    {
        private static readonly org.apache.logging.log4j.Logger Log = LogManager.getLogger(typeof(CloudFilesFilesystemOperations).FullName);

        private readonly LocalAliasResolver @alias;
        private readonly FilesystemOperationsReachability reachability;
        private readonly FileOverlayIconService badge;
        private readonly Host bookmark;

        private readonly CacheCallbacks callbacks;
        private readonly CloudFiles cf;
        private readonly PathFilenameComposer composer;
        private readonly DelayedSubmitter deleteSubmitter;

        private readonly FileidMapper fileid;

        private readonly FileHistory history;
        private readonly IMountIconService iconService;

        private readonly DirectoryIndexer indexer;

        private readonly DelayedIndexerSubmitter indexerSubmitter;
        private readonly BackgroundStatusListener listener;

        private readonly LocalCacheIndexer localCacheIndexerScheduler;
        private readonly MetadataService metadata;
        private readonly FilesystemSessionPool pool;
        private readonly PreferencesReader preferences;
        private readonly SyncQueue queue;
        private readonly ReloadService reload;
        private readonly MountResolver resolver;
        private readonly DirectoryIndexer scheduler;
        /// <summary>
        /// Delayed submitter for shell state changes, fed with
        /// SetStateDelayedSubmitter.PathAndState values from fileStatusChanged. It is opened in
        /// open and closed in close.
        /// </summary>
        private readonly DelayedSubmitter state;
        private readonly MountStatus status;
        private readonly SyncOperations sync;
        private readonly FileStatusService syncstate;
        private readonly FilesystemFilenameBlacklist temporary;
        private readonly DelayedSubmitter truncateSubmitter;
        private readonly DelayedSubmitter update;
        private readonly DelayedSubmitter lockSubmitter;
        private readonly CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Per-file open handle counts, shared by open, close, rename and delete to decide when a
        /// server-side lock is taken or released.
        /// </summary>
        private readonly OpenHandleCounter handles = new OpenHandleCounter();

        /// <summary>
        /// Only the submitters, history, metadata, callbacks and resolvers come from the caller;
        /// everything else is built here around those same shared instances. This keeps the queue,
        /// the sync chain and both indexers working against one metadata store and one cache.
        /// </summary>
        public CloudFilesFilesystemOperations(CloudFiles cf, FilesystemOperations proxy, MountResolver resolver,
            Controller controller, Host bookmark, BackgroundStatusListener listener, FileHistory history, FileidMapper fileid,
            MetadataService metadata, PathLock directorylock, CacheCallbacks callbacks, DelayedSubmitter state,
            DelayedSubmitter delete, DelayedSubmitter truncate, DelayedSubmitter update, IMountIconService iconService, LocalAliasResolver alias, FilesystemOperationsReachability reachability) : base(proxy)
        {
            this.cf = cf;
            this.resolver = resolver;
            this.bookmark = bookmark;
            this.listener = listener;
            this.history = history;
            this.metadata = metadata;
            this.callbacks = callbacks;
            this.state = state;
            deleteSubmitter = delete;
            truncateSubmitter = truncate;
            this.update = update;
            this.iconService = iconService;
            this.fileid = fileid;
            this.alias = alias;
            this.reachability = reachability;

            composer = new SimplePathNameComposer();
            preferences = HostPreferencesFactory.get(bookmark);
            pool = proxy.getPool();
            // The queue executes operations through alias resolution, then directory locking, then
            // a blocking executor on the session pool. The same directorylock is also given to the
            // directory indexer below, so indexing and queued operations coordinate on it.
            queue = SyncQueueFactory.get(new LocalAliasResolveSyncOperations(
                 new LockingSyncOperations(
                 new BlockingExecutorSyncOperations(controller, pool, metadata, callbacks, new FilesystemMountResolver(this), this),
                 directorylock), alias), pool, metadata, history, callbacks, new FilesystemMountResolver(this), reachability, this);

            // One selective sync option is shared by the badge service, the directory indexer, the
            // quota indexer and the file status service, so they all agree on which paths are
            // selected.
            SyncOption syncOption = new SelectiveSyncOption(this, metadata);

            badge = new DefaultFileOverlayIconService(queue, syncOption);
            status = new SyncQueueMountStatus(queue);
            // Temporary filenames are matched against the built-in temporary list and, in
            // addition, against the per-host regular expressions read from the bookmark property.
            temporary = new FilesystemFilenameBlacklistChain(FilesystemFilenameBlacklist.temporary,
                    new RegexFilesystemFilenameBlacklist(PreferencesReader.toList(bookmark.getProperty("fs.filenames.temporary.host.regexp"))));

            // Operations called on sync pass through every layer from the outside in: logging,
            // container location, common checks, feature awareness, placeholder status, temporary
            // exclusion and metadata resolution. The innermost queuing layer then places them on
            // the queue.
            sync = new LoggingSyncOperations(
                new ContainerLocationSyncOperations(controller,
                    new CommonSyncOperations(
                        new FeatureAwareSyncOperations(
                           new PlaceholderStatusSyncOperations(
                                    new TemporaryExcludeSyncOperations(
                                         new MetadataResolveSyncOperations(
                                            new QueuingSyncOperations(queue, metadata, alias), metadata), bookmark, metadata, temporary), metadata, this), pool, this), callbacks, metadata, temporary, this), pool));
            // Threaded wrapper around a locking indexer around the blocking indexer. The blocking
            // indexer uses the sync chain built above to submit work it finds while listing.
            indexer = new ThreadedDirectoryIndexer(
                new LockingDirectoryIndexer(new BlockingDirectoryIndexer(controller, syncOption,
                    pool, proxy.getGenerations(), metadata, new FilesystemMountResolver(this), this, sync,
                    new PlaceholderStatusService(metadata), reachability, directorylock), directorylock));
            // The rescheduling wrapper is the entry point used by open; the plain indexer is what
            // getIndexer, pause and resume use.
            scheduler = new ReschedulingDirectoryIndexer(indexer).withListener(this);
            reload = new ExplorerReloadService();
            // Used by monitor to delay listing requests per directory. Its callback runs the
            // indexer with the monitor action and reloads the shell view.
            indexerSubmitter = new DelayedIndexerSubmitter(this,
                new FailFastQueueReadSubmitter(new DefaultQueueReadSubmitter(sync), metadata),
                new FailFastCacheCallbacks(callbacks, metadata, queue),
                new MetadataDirectoryIndexStatusService(metadata),
                new DefaultIndexerCallback(indexer, reload, DirectoryIndexer.Action.monitor));
            localCacheIndexerScheduler = new ReschedulingLocalCacheQuotaIndexer(
                new RecursiveLocalCacheIndexer(
                    new ThreadedLocalCacheIndexer(
                        new BlockingLocalCacheQuotaIndexer(bookmark, syncOption, queue, metadata, callbacks, new FilesystemMountResolver(this), sync))), metadata);
            syncstate = new DefaultSyncFileStatusService(queue, callbacks, metadata, syncOption);
            // Delays obtaining a server lock after a file is opened for write. close removes a
            // pending submission before unlocking, so a quick open and close may never reach the
            // server.
            lockSubmitter = new DelayedLockSubmitter(this);
        }

        #region Listeners

        /// <summary>
        /// Each changed file is handled in two steps. First, depending on operation and reported
        /// state, a replacement shell state may be queued. For example, a delete reporting erase
        /// queues synced, while a write reporting synced queues local unless the queue still
        /// reports exclude for the file. Second, unless the operation is exclude, the shell item's
        /// error flag is compared with the error status in metadata. A cancel state on a non-read
        /// operation, or any state other than erase, placeholder, synced or error, skips both steps
        /// for that file.
        /// </summary>
        public void fileStatusChanged(java.util.Set files, Operation operation, FileStatusService.Status status)
        {
            // Converts the Java set into a typed sequence of paths.
            foreach (Path f in Ch.Cyberduck.Core.Utils.ConvertFromJavaList<Path>(files))
            {
                Log.debug("fileStatusChanged for {} and operation {} changed to {}", f, operation, status);
                // These operations queue no state change here but still go through the error flag
                // check below.
                if (operation == Operation.rename || operation == Operation.copy
                    || operation == Operation.@lock || operation == Operation.unlock)
                {
                    // Skip updating status
                    Log.debug("Skip updating status for {} with operation {}", f, operation);
                }
                else if (operation == Operation.read)
                {
                    // For reads, only cancellation changes anything; other read states go straight
                    // to the error check.
                    if (status.getState() == FileStatusService.SyncState.cancel)
                    {
                        // Cancel reading of file will mark it [offline] in listing but we want [online] flags.
                        state.submit(new FilesystemCacheReference(f), new SetStateDelayedSubmitter.PathAndState(f, FileStatusService.SyncState.synced), true);
                    }
                }
                else
                {
                    FileStatusService.SyncState current = status.getState();
                    if (current == FileStatusService.SyncState.cancel)
                    {
                        // Do not change flags
                        continue;
                    }
                    // Erase and placeholder states are shown in the shell as synced.
                    if (current == FileStatusService.SyncState.erase || current == FileStatusService.SyncState.placeholder)
                    {
                        state.submit(new FilesystemCacheReference(f), new SetStateDelayedSubmitter.PathAndState(f, FileStatusService.SyncState.synced), true);
                    }
                    else if (current == FileStatusService.SyncState.synced)
                    {
                        // A fresh queue status service is created for every file, so this check
                        // sees the queue as it is at this moment.
                        if (new SyncQueueStatusService(queue, this.metadata).getStatus(f).getState() == FileStatusService.SyncState.exclude)
                        {
                            // Do not change state when there is still a pending sync operation
                            Log.debug("Skip excluding {} with pending operation", f);
                        }
                        else
                        {
                            // Marks the file as local in the shell once sync has finished and
                            // nothing is pending.
                            state.submit(new FilesystemCacheReference(f), new SetStateDelayedSubmitter.PathAndState(f, FileStatusService.SyncState.local), true);
                        }
                    }
                    else if (current != FileStatusService.SyncState.error)
                    {
                        // Unknown state
                        continue;
                    }
                }

                // Exclude operations never update the error flag.
                if (operation != Operation.exclude)
                {
                    Local p = alias.resolve(f);
                    if (null == p)
                    {
                        Log.warn($"Failure resolving {f}");
                    }
                    else
                    {
                        try
                        {
                            // The expected error flag comes from metadata, and the actual flag
                            // from the shell item at the resolved local path. The item is disposed
                            // at the end of the try block by the using declaration.
                            bool syncerror = new ErrorStatusService(this.metadata).getStatus(f).getState() == FileStatusService.SyncState.error;
                            using var item = new CfWrapper.ShellItem(p.getAbsolute());
                            // The error state is queued whenever the two flags differ, in either
                            // direction, so the submitter can set or clear the shell flag to match
                            // metadata.
                            if (item.SyncError != syncerror)
                            {
                                state.submit(new FilesystemCacheReference(f), new SetStateDelayedSubmitter.PathAndState(f, FileStatusService.SyncState.error), true);
                            }
                        }
                        catch (Exception e)
                        {
                            // A failure here is only logged and the loop goes on with the next
                            // file.
                            Log.warn($"Error creating shell item for {p}: {e}");
                        }
                    }
                }
            }

            // The listener is refreshed once after the whole set, with the queue's overall status.
            listener.refresh(queue.getStatus());
        }

        public void indexerStatusChanged(DirectoryIndexer.Status status)
        {
            listener.refresh(status);
        }

        public void queueStatusChanged(SyncQueue.Status status)
        {
            listener.refresh(status);
        }

        public void transferStatusChanged(TransferProgress progress)
        {
            listener.refresh(progress);
        }

        #endregion

        #region Filesystem implementation

        /// <summary>
        /// If a sync root already exists at cf.Path, the provider lookup only checks that it can be
        /// read and throws a mapped background exception on failure. Otherwise a new root is
        /// registered. Both paths then share the same startup sequence, which ends by marking the
        /// root in sync and returning this object as the callbacks.
        /// </summary>
        public override FilesystemCallbacks open(Path workdir, Local syncRoot)
        {
            if (CloudFiles.SyncRootExists(cf.Path))
            {
                Log.debug("Open existing sync root at {}", cf.Path);
                var ex = CloudFiles.GetSyncRootProvider(cf.Path, out SyncRootInfo info);
                if (null != ex)
                {
                    throw CloudFilesExceptionHandler.ToBackground(ex, "open");
                }
            }
            else
            {
                Log.debug("Register new sync root at {}", cf.Path);
                using MemoryStream buffer = new MemoryStream();
                using (var writer = new StreamWriter(buffer, leaveOpen: true))
                {
                    writer.WriteLine(bookmark.getUuid());
                }
                // A newly created folder starts with its metadata destroyed, so nothing stored
                // earlier is applied to the empty root. An existing folder keeps both its contents
                // and its metadata.
                if (!syncRoot.exists())
                {
                    syncRoot.mkdir();
                    metadata.destroy();
                }
                else
                {
                    Log.warn("Sync root folder {} already exists", cf.Path);
                }
                // GetFolderFromPathAsync is awaited synchronously through Result and requires the
                // folder to exist, which is why it is created just above.
                var syncRootInfo = new StorageProviderSyncRootInfo
                {
                    Id = bookmark.getUuid(),
                    Path = StorageFolder.GetFolderFromPathAsync(cf.Path).AsTask().Result,
                    DisplayNameResource = BookmarkNameProvider.toString(bookmark),
                    Version = "1.0.0",
                    Context = buffer.GetWindowsRuntimeBuffer(),
                    IconResource = iconService.CopyIconProperty("nativity.contextmenu.icon.default.path"),
                    ShowSiblingsAsGroup = preferences.getBoolean("cloudfiles.syncroots.group"),
                    PopulationPolicy = StorageProviderPopulationPolicy.Full,
                    HydrationPolicy = StorageProviderHydrationPolicy.Full,
                };
                // The provider identifier is set only when the OS version check for Windows 10
                // 1809 passes.
                if (Ch.Cyberduck.Core.Utils.OSVersion.IsVersion(Ch.Cyberduck.Core.Utils.OSVersion.Windows10.V1809))
                {
                    syncRootInfo.ProviderId = typeof(CloudFilesFilesystem).GUID;
                }
                syncRootInfo.StorageProviderItemPropertyDefinitions.Add(new StorageProviderItemPropertyDefinition()
                {
                    DisplayNameResource = "AV status",
                    Id = 1,
                });

                // Registration and search registration run while holding the shared ApiMutex. The
                // mutex is released only if WaitOne actually acquired it, even when Register
                // throws.
                bool lockTaken = false;
                try
                {
                    lockTaken = CloudFilesFilesystem.ApiMutex.WaitOne();
                    Log.debug("New sync root with parameters \n{}", JsonSerializer.Serialize(syncRootInfo, new JsonSerializerOptions() { WriteIndented = true }));
                    StorageProviderSyncRootManager.Register(syncRootInfo);
                    if (preferences.getBoolean("fs.sync.search.enable"))
                    {
                        CloudFilesSearchManager.Register(cf.Path);
                    }
                }
                finally
                {
                    if (lockTaken)
                        CloudFilesFilesystem.ApiMutex.ReleaseMutex();
                }
            }

            // The base layer is opened with the local folder at cf.Path rather than the syncRoot
            // argument.
            base.open(workdir, LocalFactory.get(cf.Path));
            // Metadata is opened first, and the identifier mapper, submitters, history and queue
            // that are built on it follow.
            metadata.open(LocalFactory.get(cf.Path));
            fileid.updateOrCreate(workdir);
            state.open();
            update.open();
            deleteSubmitter.open();
            truncateSubmitter.open();
            lockSubmitter.open();
            indexerSubmitter.open();
            history.open();
            queue.open();
            // Start monitoring file list and refresh status
            if (preferences.getBoolean("fs.sync.indexer.enable"))
            {
                Log.debug("Start indexer for workdir {}", workdir);
                // The initial index of the working directory runs with a disabled reload service
                // at normal priority.
                scheduler.index(workdir, new DefaultIndexerCallback(indexer, reload),
                    new FailFastQueueReadSubmitter(new DefaultQueueReadSubmitter(sync), metadata),
                        new FailFastCacheCallbacks(callbacks, metadata, queue), new DisabledReloadService(), ThreadPool.Priority.norm);
            }
            // Index local cache quota
            if (preferences.getBoolean("fs.sync.cache.indexer.enable"))
            {
                Log.debug("Start quota indexer for workdir {}", workdir);
                // The quota indexer runs with a no-op quota strategy.
                localCacheIndexerScheduler.index(workdir, LocalCacheQuotaStrategy.NO_OP, ThreadPool.Priority.norm);
            }
            // setattr returns true when the cached attributes changed, and only then is the cache
            // for workdir invalidated.
            if (callbacks.setattr(workdir, workdir.attributes(), false))
            {
                // Invalidate cache after attributes changed in setattr to
                // trigger refresh of attributes of the file or folder
                invalidate(workdir);
            }

            // Enable sync when all services are ready
            cf.SetInSyncState(cf.Path, InSyncState.InSync, SetInSyncFlags.None, null);

            // The calling code receives this instance as its FilesystemCallbacks.
            return this;
        }

        /// <summary>
        /// Every open increments the handle count and records last access, whatever the mode. A
        /// lock is requested only for a write open of a file matched by the lock initiator list,
        /// and only on its first handle. For example, opening a document twice for write gives
        /// counts 1 and 2, and only the first open submits a lock.
        /// </summary>
        public override void open(Path file, EnumSet flags, Long allocate, Application application)
        {
            Log.debug("Open {} with size {}", file, allocate);
            var reference = new FilesystemCacheReference(file);
            var handleCount = handles.Open(reference);
            // Update last file access to track frequently opened files
            this.metadata.write(file, MetadataStorage.Key.lastaccess, MetadataStorage.Key.lastaccess.toDictionary());
            // Only acquire lock for write operations only,
            // writing a file not previously opened for write
            if (flags.contains(FilesystemCallbacks.Mode.write) && file.isFile() && FilesystemFilenameBlacklist.lockinitiators.contains(file))
            {
                if (handleCount == 1) // Previously not open
                {
                    lockSubmitter.submit(reference, file);
                }
                else
                {
                    Log.debug("Skip obtaining lock for {} with open handle count {}", file, handleCount);
                }
            }
        }

        /// <summary>
        /// Every close decrements the count. The server lock is released only when releaseLock is
        /// set and the count reaches exactly zero, so a count that goes negative, because a close
        /// came before its open was counted, releases nothing. The returned transfer status is
        /// always null.
        /// </summary>
        public override TransferStatus close(Path file, FilesystemCallbacks.Mode flags, Application application, bool releaseLock)
        {
            Log.debug("Close {}", file);
            var reference = new FilesystemCacheReference(file);
            var handleCount = handles.Close(reference);
            if (releaseLock)
            {
                if (handleCount == 0)
                {
                    // Try cancel delayed lock submitter as first priority
                    lockSubmitter.remove(reference);
                    // Remove lock on server
                    unlock(file);
                }
                else
                {
                    // Skip release of server side lock. Waiting for final draft and save
                    Log.debug("Skip releasing lock for {} with open handle count {}", file, handleCount);
                }
            }
            // Update last file access to track frequently opened files
            metadata.write(file, MetadataStorage.Key.lastaccess, MetadataStorage.Key.lastaccess.toDictionary());
            // Progress is queried instead
            return null;
        }

        /// <summary>
        /// The token source is cancelled first. Indexers, queue, history and submitters are then
        /// stopped before the handle counts are cleared, and metadata and the base layer close
        /// last, roughly reversing the order used in open.
        /// </summary>
        public override void close()
        {
            cancelTokenSource.Cancel();

            localCacheIndexerScheduler.shutdown();
            scheduler.shutdown();
            queue.close();
            history.close();
            indexerSubmitter.close();
            deleteSubmitter.close();
            truncateSubmitter.close();
            lockSubmitter.close();
            handles.Clear();
            update.close();
            state.close();
            metadata.close();
            base.close();
        }

        /// <summary>
        /// The indexer is paused without waiting; only the queue's pause is returned to the caller
        /// as a future. resume mirrors this.
        /// </summary>
        public override Future pause(Filesystem.Pause cause)
        {
            indexer.pause(cause);
            return queue.pause(cause);
        }

        public override Future resume(Filesystem.Resume cause)
        {
            indexer.resume(cause);
            return queue.resume(cause);
        }

        #region Getter

        public override MetadataService getMetadataService()
        {
            return metadata;
        }

        public override FileHistory getHistory()
        {
            return history;
        }

        public override DirectoryIndexer getIndexer()
        {
            return indexer;
        }

        public override FileidMapper getFileidMapper()
        {
            return fileid;
        }

        public override PathFilenameComposer getComposer()
        {
            return composer;
        }

        public override ConnectMode getMode()
        {
            return ConnectMode.integrated;
        }

        public override Filesystem.State getMountStatus()
        {
            // Closed until opened and once closed, as the operations below tell.
            if (Filesystem.State.closed == base.getMountStatus()) return Filesystem.State.closed;
            // Once the base layer reports a state other than closed, the state comes from the
            // queue-backed mount status.
            return status.getMountStatus();
        }

        public override FileOverlayIconService.Badge getBadge(Path file, FileStatusService.Status status)
        {
            return badge.getBadge(file, status);
        }

        public override FileStatusService.Status getStatus(Path file, EnumSet flags)
        {
            return syncstate.getStatus(file, flags);
        }

        public override SyncQueue.Listener getListener()
        {
            return this;
        }

        public override SyncQueue getQueue()
        {
            return queue;
        }

        public override CacheCallbacks getCacheCallbacks()
        {
            return callbacks;
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Creates or refreshes the identifier for the path and returns it to the caller.
        /// </summary>
        public override object touch(Path file)
        {
            // New file identifier
            return fileid.updateOrCreate(file);
        }

        /// <summary>
        /// The status is captured from rename, write and placeholder metadata before identifiers or
        /// metadata change, so the sync chain is told the state under the old path. The target's
        /// current metadata is read before the swap. Afterwards the target either gets that
        /// metadata back or loses its metadata entry.
        /// </summary>
        public override java.util.Map rename(Path file, Path target)
        {
            FileStatusService.Status status = new ChainedFileStatusService(
                new RenameInProgressStatusService(metadata),
                new WriteInProgressStatusService(metadata),
                new PlaceholderStatusService(metadata)).getStatus(file);
            // Rename file within cache cleaning up current identifier
            NSDictionary previous = metadata.read(target, MetadataStorage.Key.metadata);
            fileid.swap(file, target);
            if (null != previous)
            {
                // Apply previous metadata
                Log.warn("Apply previous metadata {} of {} to {}", previous, target, file);
                metadata.write(target, MetadataStorage.Key.metadata, previous);
            }
            else
            {
                metadata.delete(target, MetadataStorage.Key.metadata);
            }
            // Both paths are resolved to local files before the rename is handed to the sync chain
            // together with the captured status.
            sync.rename(resolver.resolve(file), resolver.resolve(target), file, target, status);
            // The handle count of the old path is dropped and not carried over to the target. The
            // result maps the old path to the new one.
            handles.Remove(new FilesystemCacheReference(file));
            return Collections.singletonMap(file, target);
        }

        public override java.util.Set delete(Path file, bool recursive)
        {
            // As in rename, the status is taken before the identifier is removed.
            FileStatusService.Status status = new ChainedFileStatusService(
                new RenameInProgressStatusService(metadata),
                new WriteInProgressStatusService(metadata),
                new PlaceholderStatusService(metadata)).getStatus(file);
            fileid.remove(file);
            sync.delete(resolver.resolve(file), file, status);
            handles.Remove(new FilesystemCacheReference(file));
            // The result is a set holding only the given path.
            return Collections.singleton(file);
        }

        /// <summary>
        /// The identifier is created before the mkdir is queued, and that identifier is returned.
        /// </summary>
        public override object mkdir(Path directory)
        {
            // New file identifier
            object fid = fileid.updateOrCreate(directory);
            sync.mkdir(resolver.resolve(directory), directory);
            return fid;
        }

        public override void write(Path remote, Local local, Application application, StreamProgress progress, StreamCancelation cancelation, StreamListener listener)
        {
            sync.write(local, remote, application);
        }

        /// <summary>
        /// The cache listing is searched first with an ordinal, case-sensitive name comparison. A
        /// miss with the offline flag throws NotfoundException; with any other flag the lookup
        /// falls back to the base layer.
        /// </summary>
        public override Path find(Path directory, string filename, FilesystemCallbacks.Flags flags)
        {
            if (Log.isDebugEnabled())
            {
                Log.debug($"Find {filename} {flags} in {directory}");
            }
            foreach (Object candidate in callbacks.list(directory))
            {
                // Each entry of the cache listing is expected to be a TransferItem.
                TransferItem item = (TransferItem)candidate;
                if (String.Equals(item.remote.getName(), filename))
                {
                    if (Log.isDebugEnabled())
                    {
                        Log.debug($"Found {item.remote} in local cache");
                    }
                    return item.remote;
                }
            }
            if (flags == FilesystemCallbacks.Flags.offline)
            {
                throw new NotfoundException(filename);
            }
            return base.find(directory, filename, flags);
        }

        /// <summary>
        /// Only the online flag reaches the base layer; every other flag is answered from the
        /// cache.
        /// </summary>
        public override PathAttributes getattr(Path file, FilesystemCallbacks.Flags flags)
        {
            if (flags == FilesystemCallbacks.Flags.online)
            {
                return base.getattr(file, flags);
            }
            return callbacks.getattr(file);
        }

        /// <summary>
        /// A creation or modification date that is present is written to metadata before the
        /// timestamp change is queued; null values are skipped. If the sync chain cancels the
        /// change, the method returns false, but the metadata already written stays in place.
        /// </summary>
        public override bool setattr(Path file, Long ctime, Long mtime, Long atime)
        {
            Log.debug(new StringFormattedMessage("Update timestamps for %s (%d,%d,%d)", file, ctime, mtime, atime));
            if (null != ctime)
            {
                Log.debug("Set creation date {} for {}", ctime, file);
                // Sync creationdate metadata
                metadata.write(file, MetadataStorage.Key.creationdate, MetadataStorage.Key.creationdate.toDictionary(ctime.longValue()));
            }
            if (null != mtime)
            {
                Log.debug("Set modification date {} for {}", mtime, file);
                // Sync modificationdate metadata
                metadata.write(file, MetadataStorage.Key.modificationdate, MetadataStorage.Key.modificationdate.toDictionary(mtime.longValue()));
            }
            try
            {
                sync.timestamp(resolver.resolve(file), file, ctime, mtime, atime);
            }
            catch (SyncOperationCanceledException)
            {
                // Temporary excluded
                return false;
            }
            return true;
        }

        /// <summary>
        /// An existing lock id from metadata is returned without contacting the server. When
        /// reachability reports local, no lock is tried and null is returned. Otherwise the lock
        /// worker runs on the session pool, and a returned id is stored in metadata under lockid.
        /// </summary>
        public override string @lock(Path file)
        {
            Log.debug("Lock {}", file);
            string previous = this.getLock(file);
            if (null != previous)
            {
                Log.warn("File {} is already locked with id {}", file, previous);
                return previous;
            }
            if (FileStatusService.SyncState.local == reachability.getStatus(file).getState())
            {
                Log.warn("Skip obtaining lock for file {} with offline reachability", file);
                return null;
            }
            try
            {
                string id = (string)pool.await(new FilesystemLockWorker(Collections.emptySet(), file));
                if (null != id)
                {
                    Log.info("Locked file {} with id {}", file, id);
                    NSDictionary meta = new NSDictionary();
                    meta.put(MetadataStorage.Key.lockid.name(), id);
                    metadata.write(file, MetadataStorage.Key.lockid, meta);
                    return id;
                }
            }
            catch (LockedException e)
            {
                Log.warn("File {} is locked on server", file);
                try
                {
                    PathAttributes reloaded = this.getattr(file, FilesystemCallbacks.Flags.online);
                    Log.debug("Update attributes in cache for {} with {}", file, reloaded);
                    callbacks.setattr(file, reloaded, false);
                }
                catch (BackgroundException f)
                {
                    Log.warn("Failure {} updating attributes for {}", f, file);
                }
                throw (e);
            }
            catch (BackgroundException e)
            {
                // Any other failure is logged and the method returns null, so the caller goes on
                // without a lock.
                Log.warn("Ignore failure {} trying to obtain lock for {}", e, file);
            }
            return null;
        }

        /// <summary>
        /// Nothing is done without a lock id in metadata. When reachability reports local, the
        /// unlock is queued through the sync chain instead of sent to the server. Online, the
        /// unlock worker runs on the pool, and the lockid entry is deleted only when it returns an
        /// id; on failure the entry stays.
        /// </summary>
        public override void unlock(Path file)
        {
            Log.debug("Unlock {}", file);
            string @lock = this.getLock(file);
            if (null == @lock)
            {
                Filesystem.log.warn("No lock for {} found in metadata. Skip unlocking.", file);
                return;
            }
            if (FileStatusService.SyncState.local == reachability.getStatus(file).getState())
            {
                try
                {
                    Filesystem.log.warn("Queue unlocking file {} with offline reachability", file);
                    sync.unlock(resolver.resolve(file), file, @lock);
                }
                catch (SyncOperationCanceledException)
                {
                    Filesystem.log.warn("Skip releasing lock for file {} with offline reachability and unsupported server side locking", file);
                }
                return;
            }
            try
            {
                string id = (string)pool.await(new FilesystemUnlockWorker(new UnlockWorkerFind(callbacks), Collections.emptySet(), file, @lock));
                if (null != id)
                {
                    Filesystem.log.info("Unlocked file {} with id {}", file, id);
                    metadata.delete(file, MetadataStorage.Key.lockid);
                }
            }
            catch (BackgroundException e)
            {
                Filesystem.log.warn("Ignore failure {} trying to release lock for {}", e, file);
            }
        }

        /// <summary>
        /// Tells the unlock worker whether a file is still present in the cache. Any background
        /// exception from the lookup is answered with false.
        /// </summary>
        private class UnlockWorkerFind : FilesystemUnlockWorker.Find
        {
            private CacheCallbacks callbacks;

            public UnlockWorkerFind(CacheCallbacks callbacks)
            {
                this.callbacks = callbacks;
            }

            public bool find(Path file)
            {
                try
                {
                    callbacks.find(file);
                    return true;
                }
                catch (BackgroundException)
                {
                    return false;
                }
            }
        }

        public override string getLock(Path file)
        {
            // A new metadata lock callback is created for each call, so the lock id is always read
            // from current metadata.
            return new MetadataLockQueueCallback(metadata).getLock(file);
        }

        /// <summary>
        /// When monitoring is enabled, the directory is submitted for listing. A placeholder
        /// directory waits fs.monitor.delay.ms from the current time, and any other directory is
        /// submitted with zero delay. Disabling removes any pending submission for the directory.
        /// </summary>
        public override void monitor(Path directory, bool enable)
        {
            Log.debug("{} monitoring {}", enable ? "Start" : "Stop", directory);
            if (enable)
            {
                FilesystemCacheReference reference = new FilesystemCacheReference(directory);
                SerializableOperation op = new SerializableOperation(Operation.list, resolver.resolve(directory), directory);
                if (FileStatusService.SyncState.placeholder == getStatus(directory).getState())
                {
                    // Submit directory for listing after delay
                    indexerSubmitter.submit(reference, op, Long.valueOf(java.lang.System.currentTimeMillis()), Long.valueOf(HostPreferencesFactory.get(bookmark).getLong("fs.monitor.delay.ms")), true);
                }
                else
                {
                    indexerSubmitter.submit(reference, op, Long.valueOf(0L));
                }
            }
            else
            {
                indexerSubmitter.remove(new FilesystemCacheReference(directory));
            }
        }

        /// <summary>
        /// Maps an item identifier back to a path and attaches attributes from getattr before
        /// returning it.
        /// </summary>
        public override Path reverse(object id)
        {
            Path file = fileid.reverse(id);
            Log.debug("Resolved {} for item identifier {}", file, id);
            return file.withAttributes(getattr(file));
        }

        public override SyncOperations getSyncOperations()
        {
            return sync;
        }

        /// <summary>
        /// Directories get an empty placeholder entry in metadata so their file id is kept. After
        /// that the cache entry is invalidated for files and directories alike.
        /// </summary>
        public override void invalidate(Path workdir)
        {
            if (workdir.isDirectory())
            {
                // Write file placeholder flag to save file id for workdir
                Log.debug("Set placeholder flag for {}", workdir);
                metadata.write(workdir, MetadataStorage.Key.placeholder, new NSDictionary());
            }
            this.callbacks.invalidate(workdir);
        }

        /// <summary>
        /// Counts are keyed by cache reference and changed only under a private lock object, while
        /// logging happens outside the lock.
        /// </summary>
        private sealed class OpenHandleCounter
        {
            private readonly Dictionary<FilesystemCacheReference, int> references = new Dictionary<FilesystemCacheReference, int>();
            private readonly object sync = new object();

            /// <summary>
            /// Increase counter for file open
            /// </summary>
            /// <returns>The new total handle count for the file</returns>
            public int Open(FilesystemCacheReference file)
            {
                int handles;
                lock (sync)
                {
                    // A missing entry reads as zero, so the first open returns 1.
                    references.TryGetValue(file, out int count);
                    references[file] = handles = count + 1;
                }
                Log.debug("Increment open handle count to {} for file {}", handles, file);
                return handles;
            }

            /// <summary>
            /// Decrease counter for file open
            /// </summary>
            /// <returns>The new total handle count for the file</returns>
            public int Close(FilesystemCacheReference file)
            {
                int handles;
                lock (sync)
                {
                    Int32 count;
                    // A close with no entry gives -1, and that -1 is stored. A later open then
                    // brings it to 0, which Open stores rather than removes.
                    references.TryGetValue(file, out count);
                    handles = count - 1;
                    // The entry is removed only at exactly zero; positive and negative counts are
                    // kept.
                    if (0 == handles)
                    {
                        references.Remove(file);
                    }
                    else
                    {
                        references[file] = handles;
                    }
                }
                if (0 == handles)
                {
                    Log.debug("Closed last handle for file {}", file);
                }
                else if (handles < 0)
                {
                    Log.debug("Await pending open completion with handle count {} for file {}", handles, file);
                }
                else
                {
                    Log.debug("Decrement open handle count to {} for file {}", handles, file);
                }
                return handles;
            }

            /// <summary>
            /// Discards the count whatever its value; used by rename and delete.
            /// </summary>
            public void Remove(FilesystemCacheReference file)
            {
                bool removed;
                lock (sync)
                {
                    removed = references.Remove(file);
                }
                if (removed)
                {
                    Log.debug("Discard open handle count for file {}", file);
                }
            }

            /// <summary>
            /// Drops all counts; called from close after the queue and submitters have stopped.
            /// </summary>
            public void Clear()
            {
                lock (sync)
                {
                    references.Clear();
                }
            }
        }

        #endregion

        #endregion
    }
}
