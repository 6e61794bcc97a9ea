// File operations that act directly on the remote storage through the session from the pool.
using System;
using System.Collections.Generic;
using System.IO;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.features;
using ch.cyberduck.core.local;
using ch.cyberduck.core.io;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.transfer;
using ch.renrinix.mountainduck.fs.badge;
using ch.renrinix.mountainduck.indexer;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.sync;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.history;
using ch.renrinix.mountainduck.sync.indexer;
using ch.renrinix.mountainduck.sync.metadata;
using ch.renrinix.mountainduck.sync.queue;
using ch.renrinix.mountainduck.sync.@lock;
using java.util;
using Path = ch.cyberduck.core.Path;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// Mount callbacks that act straight on remote storage: each call borrows a pool session, uses
    /// one protocol feature and gives the session back. File contents go through one stream per
    /// path and mode kept until close, and watched folders are relisted and diffed by Watch.
    /// Sync-engine parts answer null or do nothing, and the mount reports closed until open.
    /// </summary>
    public class DefaultFilesystemOperations : FilesystemOperations, SyncQueue.Listener, DirectoryIndexer.Listener
    {
        private static readonly org.apache.logging.log4j.Logger Log = org.apache.logging.log4j.LogManager.getLogger(typeof(DefaultFilesystemOperations));

        private readonly Host bookmark;
        private readonly ConnectMode mode;
        private readonly FilesystemDirectoryGenerations generations;
        private readonly FilesystemSessionPool pool;
        private readonly PathLock directorylock;
        private readonly PathFilenameComposer composer = new SimplePathNameComposer();
        /// <summary>
        /// The key is absolute remote path plus mode, so a file open for both reading and writing
        /// holds two streams. The dictionary is only touched under lock(handles), while reads and
        /// writes lock the stream itself.
        /// </summary>
        private readonly Dictionary<(string, FilesystemCallbacks.Mode), Stream> handles = new Dictionary<(string, FilesystemCallbacks.Mode), Stream>();
        // The listing last seen of each watched folder, by its path; null until the folder is listed.
        private readonly Dictionary<string, Dictionary<string, Path>> monitored = new Dictionary<string, Dictionary<string, Path>>();
        /// <summary>
        /// Runs the periodic relisting of watched folders, calling back into Watch through
        /// WatchCallback; opened by open and closed by close.
        /// </summary>
        private readonly DelayedIndexerSubmitter watch;
        private readonly ReloadService reload;
        private Quota.Space quotaCache;
        private Path workdir;
        private Local mountpoint;
        private bool closed = true;
        private readonly FileidMapper fileid;
        private FileHistory history;
        private DirectoryIndexer indexer;
        private SyncQueue queue;
        private readonly BackgroundStatusListener listener;

        /// <summary>
        /// Only stores collaborators and builds the watch submitter; nothing is contacted until
        /// open. Without reload, monitor ignores enable requests; without listener, status changes
        /// are dropped; without fileid, reverse always throws.
        /// </summary>
        public DefaultFilesystemOperations(Host bookmark, ConnectMode mode, FilesystemDirectoryGenerations generations,
            FilesystemSessionPool pool, PathLock directorylock, FileidMapper fileid = null, BackgroundStatusListener listener = null, ReloadService reload = null)
        {
            this.reload = reload;
            watch = new DelayedIndexerSubmitter(this, null, null, null, new WatchCallback(this));
            this.listener = listener;
            this.fileid = fileid;
            this.bookmark = bookmark;
            this.mode = mode;
            this.generations = generations;
            this.pool = pool;
            this.directorylock = directorylock;
        }

        /// <summary>
        /// Records the remote workdir and its local mountpoint, clears the closed state and starts
        /// the watch submitter. Until this runs, getWorkdir falls back to the bookmark's default
        /// path, or /.
        /// </summary>
        public FilesystemCallbacks open(Path workdir, Local mountpoint)
        {
            this.workdir = workdir;
            this.mountpoint = mountpoint;
            closed = false;
            watch.open();
            return this;
        }

        public Path getWorkdir() => workdir ?? new Path(bookmark.getDefaultPath() ?? "/", EnumSet.of(AbstractPath.Type.directory));

        public Local getMountpoint() => mountpoint;

        public Host getHost() => bookmark;

        public FilesystemSessionPool getPool() => pool;

        public ConnectMode getMode() => mode;

        /// <summary>
        /// closed takes precedence; otherwise any open stream, read or write, makes the mount busy.
        /// For example, after open with one file open for reading the state is busy, and after
        /// close it is closed.
        /// </summary>
        public Filesystem.State getMountStatus()
        {
            lock (handles)
            {
                return closed ? Filesystem.State.closed : handles.Count > 0 ? Filesystem.State.busy : Filesystem.State.mounted;
            }
        }

        public PathFilenameComposer getComposer() => composer;

        public FilesystemDirectoryGenerations getGenerations() => generations;

        public object getFeature(java.lang.Class type) => Run(session => session.getFeature(type));

        /// <summary>
        /// Borrows one session per call and releases it in finally, so a throwing action still
        /// returns the session to the pool. Whatever the action returns, such as a stream, outlives
        /// that release.
        /// </summary>
        private T Run<T>(Func<Session, T> action)
        {
            var session = pool.borrow();
            try
            {
                return action(session);
            }
            finally
            {
                pool.release(session);
            }
        }

        /// <summary>
        /// Throws UnsupportedException naming the requested type when the session has no such
        /// feature.
        /// </summary>
        private static T Feature<T>(Session session)
        {
            if (session.getFeature(typeof(T)) is T feature)
            {
                return feature;
            }
            throw new UnsupportedException(typeof(T).Name + " not supported");
        }

        public Path find(Path directory, string filename) => find(directory, filename, FilesystemCallbacks.Flags.offline);

        /// <summary>
        /// Lists remotely whatever the flags and returns the first exact name match, else the first
        /// case-insensitive one. With A.TXT listed before a.txt, a request for A.txt gets A.TXT. No
        /// match throws NotfoundException.
        /// </summary>
        public Path find(Path directory, string filename, FilesystemCallbacks.Flags flags)
        {
            Path match = null;
            foreach (Path child in Run(session => Feature<ListService>(session).list(directory)))
            {
                if (child.getName() == filename)
                {
                    return child;
                }
                if (match == null && string.Equals(child.getName(), filename, StringComparison.OrdinalIgnoreCase))
                {
                    match = child;
                }
            }
            return match ?? throw new NotfoundException(composer.compose(directory, filename, EnumSet.of(AbstractPath.Type.file)).getAbsolute());
        }

        /// <summary>
        /// Holds the folder's path lock during the remote listing. If the folder is watched, its
        /// stored listing is replaced so the next Watch pass diffs against it. finish, then unlock,
        /// run even when listing throws.
        /// </summary>
        public FilesystemListProgressListener list(Path directory, FilesystemListProgressListener listener)
        {
            directorylock.@lock(directory);
            try
            {
                var children = Run(session => Feature<ListService>(session).list(directory));
                lock (monitored)
                {
                    if (monitored.ContainsKey(directory.getAbsolute()))
                    {
                        monitored[directory.getAbsolute()] = Listing(children);
                    }
                }
                listener.chunk(directory, children);
            }
            finally
            {
                listener.finish(directory);
                directorylock.unlock(directory);
            }
            return listener;
        }

        /// <summary>
        /// Offline returns the attributes cached on the Path with no server call; any other flag
        /// queries AttributesFinder.
        /// </summary>
        public PathAttributes getattr(Path file, FilesystemCallbacks.Flags flags)
        {
            if (flags == FilesystemCallbacks.Flags.offline)
            {
                return file.attributes();
            }
            return Run(session => Feature<AttributesFinder>(session).find(file));
        }

        /// <summary>
        /// Only mtime is applied, and a null mtime returns false without a server call. The server
        /// timestamp is set before the cached date, so a failing call leaves the cache untouched.
        /// </summary>
        public bool setattr(Path file, java.lang.Long ctime, java.lang.Long mtime, java.lang.Long atime)
        {
            if (mtime == null)
            {
                return false;
            }
            Run(session =>
            {
                Feature<Timestamp>(session).setTimestamp(file, mtime.longValue());
                return true;
            });
            file.attributes().setModificationDate(mtime.longValue());
            return true;
        }

        public object mkdir(Path directory) => Run(session => Feature<ch.cyberduck.core.features.Directory>(session).mkdir(directory));

        public object touch(Path file) => Run(session => Feature<Touch>(session).touch(file));

        /// <summary>
        /// Closes any read and write streams for the file first, then deletes it remotely; the
        /// returned set holds just the given path.
        /// </summary>
        public Set delete(Path file, bool recursive)
        {
            close(file, FilesystemCallbacks.Mode.read, Application.notfound);
            close(file, FilesystemCallbacks.Mode.write, Application.notfound);
            var files = new ArrayList();
            files.add(file);
            Run(session =>
            {
                Feature<Delete>(session).delete(files);
                return true;
            });
            return Collections.singleton(file);
        }

        public Map rename(Path file, Path target)
        {
            var renamed = Run(session => Feature<Move>(session).move(file, target));
            return Collections.singletonMap(file, renamed);
        }

        /// <summary>
        /// Opens streams up front for each of read and write contained in flags; a stream already
        /// open for that path and mode is reused.
        /// </summary>
        public void open(Path file, EnumSet flags, java.lang.Long allocate, Application application)
        {
            foreach (FilesystemCallbacks.Mode m in new[] { FilesystemCallbacks.Mode.read, FilesystemCallbacks.Mode.write })
            {
                if (flags.contains(m))
                {
                    Handle(file, m);
                }
            }
        }

        public bool contains(Path file, FilesystemCallbacks.Mode mode)
        {
            lock (handles)
            {
                return handles.ContainsKey((file.getAbsolute(), mode));
            }
        }

        /// <summary>
        /// Opens the stream on first use through the Read or Write feature and keeps it in handles
        /// until close. The remote open runs inside lock(handles), so other handle lookups wait for
        /// it.
        /// </summary>
        private Stream Handle(Path file, FilesystemCallbacks.Mode mode)
        {
            lock (handles)
            {
                if (!handles.TryGetValue((file.getAbsolute(), mode), out var stream))
                {
                    stream = Run(session => mode == FilesystemCallbacks.Mode.write
                        ? Feature<Write>(session).write(file)
                        : Feature<Read>(session).read(file));
                    handles[(file.getAbsolute(), mode)] = stream;
                }
                return stream;
            }
        }

        /// <summary>
        /// Seek and read share the stream's lock so concurrent reads can't move the position in
        /// between. ReadAtLeast stops early only at the end: 4096 requested 1000 bytes before the
        /// end returns 1000.
        /// </summary>
        public int read(Path file, byte[] buffer, long offset, int length)
        {
            var stream = Handle(file, FilesystemCallbacks.Mode.read);
            lock (stream)
            {
                stream.Seek(offset, SeekOrigin.Begin);
                return stream.ReadAtLeast(buffer.AsSpan(0, length), length, false);
            }
        }

        /// <summary>
        /// Seek, write and flush run under the stream's lock, then the stream's length becomes the
        /// cached size. length is returned as given, since Stream.Write writes every byte or
        /// throws.
        /// </summary>
        public int write(Path file, byte[] buffer, int length, long offset)
        {
            var stream = Handle(file, FilesystemCallbacks.Mode.write);
            lock (stream)
            {
                stream.Seek(offset, SeekOrigin.Begin);
                stream.Write(buffer, 0, length);
                stream.Flush();
                file.attributes().setSize(stream.Length);
            }
            return length;
        }

        public void truncate(Path file, long size)
        {
            var stream = Handle(file, FilesystemCallbacks.Mode.write);
            lock (stream)
            {
                stream.SetLength(size);
                file.attributes().setSize(size);
            }
        }

        public TransferStatus close(Path file, FilesystemCallbacks.Mode flags, Application application) => close(file, flags, application, true);

        /// <summary>
        /// Removes the stream under lock(handles) and disposes it outside that lock. Returns null
        /// when nothing was open for that path and mode; otherwise returns a status with the length
        /// read before disposal.
        /// </summary>
        public TransferStatus close(Path file, FilesystemCallbacks.Mode flags, Application application, bool releaseLock)
        {
            Stream stream;
            lock (handles)
            {
                if (!handles.Remove((file.getAbsolute(), flags), out stream))
                {
                    return null;
                }
            }
            var status = new TransferStatus().setLength(stream.Length);
            stream.Dispose();
            if (Log.isDebugEnabled())
            {
                Log.debug($"Closed {flags} for {file} by {application}");
            }
            return status;
        }

        /// <summary>
        /// Clears the watched folders and closes the submitter first, so a Watch pass still running
        /// finds its folder gone and doesn't reschedule. It then disposes every open stream, marks
        /// the mount closed and shuts the pool down.
        /// </summary>
        public void close()
        {
            lock (monitored)
            {
                monitored.Clear();
                watch.close();
            }
            lock (handles)
            {
                foreach (var stream in handles.Values)
                {
                    stream.Dispose();
                }
                handles.Clear();
                closed = true;
            }
            pool.shutdown();
        }

        /// <summary>
        /// Online queries refresh quotaCache; offline ones return it, throwing UnsupportedException
        /// until an online query has filled it.
        /// </summary>
        public Quota.Space quota(Path workdir, FilesystemCallbacks.Flags flags)
        {
            if (flags == FilesystemCallbacks.Flags.offline)
            {
                return quotaCache ?? throw new UnsupportedException("No quota known for " + BookmarkNameProvider.toString(bookmark));
            }
            return quotaCache = Run(session => Feature<Quota>(session).get());
        }

        /// <summary>
        /// A watched folder is listed again every fs.monitor.delay.ms while it is watched, and the
        /// reload service is told what was created, modified or deleted since it was last listed.
        /// </summary>
        public void monitor(Path directory, bool enable)
        {
            // Disabling drops the folder and its pending relisting. Enabling needs a reload
            // service and acts only for a folder not yet watched: null marks it unlisted and the
            // first pass is scheduled, so enabling twice schedules once.
            lock (monitored)
            {
                if (!enable)
                {
                    monitored.Remove(directory.getAbsolute());
                    watch.remove(new FilesystemCacheReference(directory));
                }
                else if (reload != null && monitored.TryAdd(directory.getAbsolute(), null))
                {
                    Schedule(directory);
                }
            }
        }

        /// <summary>
        /// Hands the submitter a list operation for the folder, with the current time and the
        /// bookmark's fs.monitor.delay.ms read again on every scheduling.
        /// </summary>
        private void Schedule(Path directory) => watch.submit(new FilesystemCacheReference(directory), new SerializableOperation(Operation.list, null, directory),
            java.lang.Long.valueOf(java.lang.System.currentTimeMillis()), java.lang.Long.valueOf(HostPreferencesFactory.get(bookmark).getLong("fs.monitor.delay.ms")), false);

        private static Dictionary<string, Path> Listing(java.util.List children)
        {
            var listing = new Dictionary<string, Path>();
            foreach (Path child in children)
            {
                listing[child.getName()] = child;
            }
            return listing;
        }

        /// <summary>
        /// One monitoring pass: returns at once for an unwatched folder and lists remotely outside
        /// the lock. Under the lock it stores the new listing and diffs it by name against the
        /// previous one. For example, old {a, b} and new {a with another size, c} gives a modified,
        /// c created, b deleted.
        /// </summary>
        private void Watch(Path directory)
        {
            lock (monitored)
            {
                if (!monitored.ContainsKey(directory.getAbsolute()))
                {
                    return;
                }
            }
            try
            {
                var listing = Listing(Run(session => Feature<ListService>(session).list(directory)));
                var changes = new HashMap();
                lock (monitored)
                {
                    if (!monitored.TryGetValue(directory.getAbsolute(), out var previous))
                    {
                        return;
                    }
                    monitored[directory.getAbsolute()] = listing;
                    // The first pass after enabling only records the baseline and reports nothing.
                    if (previous == null)
                    {
                        return;
                    }
                    foreach (var child in listing.Values)
                    {
                        if (!previous.TryGetValue(child.getName(), out var known))
                        {
                            changes.put(child, ReloadService.Change.created);
                        }
                        else if (known.attributes().getSize() != child.attributes().getSize() || known.attributes().getModificationDate() != child.attributes().getModificationDate())
                        {
                            changes.put(child, ReloadService.Change.modified);
                        }
                    }
                    foreach (var known in previous.Values)
                    {
                        if (!listing.ContainsKey(known.getName()))
                        {
                            changes.put(known, ReloadService.Change.deleted);
                        }
                    }
                }
                // The reload service is called outside the lock, and only when something changed.
                if (!changes.isEmpty())
                {
                    reload.reload(directory, new FilesystemMountResolver(this).resolve(directory), changes);
                }
            }
            finally
            {
                // Reschedules while the folder is still watched, even after a failed listing,
                // whose exception still propagates.
                lock (monitored)
                {
                    if (monitored.ContainsKey(directory.getAbsolute()))
                    {
                        Schedule(directory);
                    }
                }
            }
        }

        /// <summary>
        /// Bridges the submitter to Watch: each callback for a folder runs one pass, ignoring the
        /// submitter and cache callbacks passed in.
        /// </summary>
        private sealed class WatchCallback : IndexerCallback
        {
            private readonly DefaultFilesystemOperations operations;

            public WatchCallback(DefaultFilesystemOperations operations)
            {
                this.operations = operations;
            }

            public void index(Path directory, QueueReadSubmitter submitter, CacheCallbacks callbacks) => operations.Watch(directory);
        }

        /// <summary>
        /// Nothing is paused here: both return an already completed future holding the cause.
        /// </summary>
        public java.util.concurrent.Future pause(Filesystem.Pause cause) => java.util.concurrent.CompletableFuture.completedFuture(cause);

        public java.util.concurrent.Future resume(Filesystem.Resume cause) => java.util.concurrent.CompletableFuture.completedFuture(cause);
        /// <summary>
        /// Uploads a local file over one session. The source is opened sharing read, write and
        /// delete, the remote stream is truncated first, and data goes in 80 KiB chunks, each
        /// reported to progress and listener. Cancellation is checked before every chunk, and the
        /// cached size comes from the target length.
        /// </summary>
        public void write(Path remote, Local local, Application application, StreamProgress progress, StreamCancelation cancelation, StreamListener listener)
        {
            Run(session =>
            {
                using (var source = new FileStream(local.getAbsolute(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (var target = Feature<Write>(session).write(remote))
                {
                    target.SetLength(0);
                    var buffer = new byte[81920];
                    int read;
                    while (!cancelation.isCanceled() && (read = source.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        target.Write(buffer, 0, read);
                        progress.progress(read);
                        listener.sent(read);
                    }
                    remote.attributes().setSize(target.Length);
                }
                return true;
            });
        }

        /// <summary>
        /// Metadata, badges and file status aren't provided in this mode and answer null.
        /// </summary>
        public MetadataService getMetadataService() => null;

        public FileHistory getHistory() => history ??= FileHistoryFactory.get(SyncQueue.directory(bookmark));

        /// <summary>
        /// The first call builds a blocking indexer over this pool, generations and lock, wraps it
        /// to reschedule, and registers this object so indexer status reaches the background
        /// listener.
        /// </summary>
        public DirectoryIndexer getIndexer() => indexer ??= new ch.renrinix.mountainduck.sync.indexer.ReschedulingDirectoryIndexer(new ch.renrinix.mountainduck.sync.indexer.BlockingDirectoryIndexer(null, null, pool, generations, null, null, this, null, null, null, directorylock)).withListener(this);

        public FileidMapper getFileidMapper() => fileid;

        public FileOverlayIconService.Badge getBadge(Path file, FileStatusService.Status status) => null;

        public FileStatusService.Status getStatus(Path file, EnumSet flags) => null;

        public SyncQueue.Listener getListener() => this;

        public SyncQueue getQueue() => queue ??= new DefaultSyncQueue(null, null, null, this);

        public void fileStatusChanged(java.util.Set files, Operation operation, FileStatusService.Status status)
        {
        }

        public void queueStatusChanged(SyncQueue.Status status) => listener?.refresh(status);

        public void transferStatusChanged(TransferProgress progress) => listener?.refresh(progress);

        public void indexerStatusChanged(DirectoryIndexer.Status status) => listener?.refresh(status);

        public CacheCallbacks getCacheCallbacks() => null;

        public SyncOperations getSyncOperations() => null;

        public string @lock(Path file) => null;

        public void unlock(Path file)
        {
        }

        public string getLock(Path file) => null;

        /// <summary>
        /// Looks the id up in the fileid mapper; no mapper or no result throws NotfoundException
        /// with the id as text.
        /// </summary>
        public Path reverse(object id) => fileid?.reverse(id) ?? throw new NotfoundException(Convert.ToString(id));

        public void invalidate(Path file)
        {
        }
    }
}
