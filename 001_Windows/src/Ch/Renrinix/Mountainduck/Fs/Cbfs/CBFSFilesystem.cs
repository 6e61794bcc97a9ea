/*
 * Serves a mounted volume by answering CBFS Connect driver callbacks with calls into a
 * FilesystemOperations instance that reaches the remote host through a session pool.
 * RegisterCbfsHandler wires each driver event to a private handler. Handlers turn the driver's
 * backslash paths into remote Path objects through Translate and FindFile, then report results or
 * errors back on the event args. Open handles and directory listings keep state in
 * reference-counted contexts in a ContextRegistry, which open, create and enumerate callbacks
 * register and close callbacks release. A ticks cache keeps last-write times set by clients, so
 * attribute queries can return them exactly when the remote time is within one second.
 */
using Ch.Cyberduck.Core.Local;
using Ch.Renrinix.Mountainduck.Core.Services.Interfaces;
using callback.CBFSConnect;
using ch.cyberduck.core;
using ch.cyberduck.core.cache;
using ch.cyberduck.core.diagnostics;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.features;
using ch.cyberduck.core.local;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.vault;
using ch.cyberduck.ui.browser;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.fs.badge;
using ch.renrinix.mountainduck.indexer;
using ch.renrinix.mountainduck.nativity;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.sync;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.history;
using ch.renrinix.mountainduck.sync.@lock;
using ch.renrinix.mountainduck.sync.metadata;
using ch.renrinix.mountainduck.sync.queue;
using Splat;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using java.util;
using org.apache.commons.lang3;
using org.apache.logging.log4j;
using static Ch.Cyberduck.Core.Date.UserDefaultsDateFormatter;
using static Ch.Renrinix.Mountainduck.Core.Fs.Win32Constants;
using Path = ch.cyberduck.core.Path;
using Application = ch.cyberduck.core.local.Application;
using Random = System.Random;

namespace Ch.Renrinix.Mountainduck.Fs.Cbfs
{
    public partial class CBFSFilesystem : Filesystem, MountStatus
    {
        /// <summary>
        /// Maps exceptions from remote operations to error codes on the callback args; its boolean
        /// result decides whether a handler disposes its context handle.
        /// </summary>
        private readonly CBFSExceptionHandler _exceptionHandler = new CBFSExceptionHandler();

        private const uint FILE_ATTRIBUTE_ARCHIVE = 32;
        private const uint FILE_ATTRIBUTE_COMPRESSED = 2048;
        /// <summary>
        /// The only attribute constant read here, by IsDirectory, to tell a directory create from a
        /// file create.
        /// </summary>
        private const uint FILE_ATTRIBUTE_DIRECTORY = 16;
        private const uint FILE_ATTRIBUTE_ENCRYPTED = 16384;
        private const uint FILE_ATTRIBUTE_HIDDEN = 2;
        private const uint FILE_ATTRIBUTE_NORMAL = 128;
        private const uint FILE_ATTRIBUTE_READONLY = 1;
        private const uint FILE_ATTRIBUTE_REPARSE_POINT = 1024;
        private const uint FILE_ATTRIBUTE_SPARSE_FILE = 512;
        private const uint FILE_ATTRIBUTE_SYSTEM = 4;
        private static readonly Logger Log = LogManager.getLogger(typeof (CBFSFilesystem).FullName);
        
        private readonly Host bookmark;
        /// <summary>
        /// Shared with the operations created in the constructor, so directory work done there and
        /// by this class locks on the same object.
        /// </summary>
        private readonly PathLock directorylock = new ReentrantPathLock();
        /// <summary>
        /// Holds the file and enumeration contexts whose integer ids go into args.FileContext and
        /// args.EnumerationContext; disposed when unmount finishes.
        /// </summary>
        private readonly ContextRegistry contexts;
        private readonly IDriveService drives;
        /// <summary>
        /// Maps each Path to a numeric file id and back; CbFsGetFileNameByFileId, ToPath and
        /// ToAttributes rely on ids being stable for a path.
        /// </summary>
        private readonly FileidMapper fileid;
        private readonly FilesystemOperations operations;
        private readonly ReloadService reload;
        private readonly FilesystemOperationsReachability reachability;
        private readonly VolumeService diskletter = new DiskLetterVolumeService();
        private readonly RevealService reveal = new ExplorerRevealService();
        /// <summary>
        /// Maps an absolute path to DateTime ticks of a last-write time set by a client; its
        /// capacity comes from the fs.sync.attributes.cache.size preference.
        /// </summary>
        private readonly LRUCache ticksCache = LRUCache.build(
            PreferencesFactory.get().getLong("fs.sync.attributes.cache.size")
        );
        private readonly CBFS _fs = new CBFS();
        private readonly DefaultBrowserFilter _hiddenFilter = new DefaultBrowserFilter();
        /// <summary>
        /// Fallback size for SetVolumeSize when adding used and available space overflows a long.
        /// </summary>
        private static readonly long MaxDiskSize = 16384;
        /// <summary>
        /// Reads the static random, which is set before any instance exists, so each instance gets
        /// its own random volume id for CbFsGetVolumeId.
        /// </summary>
        private readonly int _volumeId = random.Next();
        private static readonly Random random = new Random();
        /// <summary>
        /// Drive letter or folder the volume is mounted on; unmount reads its first character as
        /// the drive letter.
        /// </summary>
        private Local mountpoint;
        /// <summary>
        /// Root that callback file names resolve against in FindFile, volume size and file-id
        /// lookups.
        /// </summary>
        Path workdir;

        public CBFSFilesystem(Controller controller, Host bookmark, FilesystemSessionPool pool, ConnectMode mode,
            Ch.Renrinix.Mountainduck.Core.Fs.IMountIconService iconService,
            IDriveService drives,
            ch.renrinix.mountainduck.fs.ConnectCallback connect)
        {
            this.bookmark = bookmark;
            this.drives = drives;
            // The reload service wraps the same CBFS instance the callbacks run on.
            reload = new CbfsReloadService(_fs);
            fileid = new LongFileidMapper();
            reachability = new FilesystemOperationsReachability(bookmark, this);
            // The default operations get the shared fileid mapper, directory lock and
            // reachability, and are wrapped so volume icon updates go through
            // CBFSVolumeIconService.
            operations = new VolumeIconServiceFilesystemOperations(
                FilesystemOperationsFactory.getDefault(controller, bookmark, mode, fileid,
                    new DisabledFilesystemDirectoryGenerations(),
                    DependencyResolverMixins.GetService<FileIconService>(Locator.Current), reload, connect, pool,
                    directorylock, reachability),
                new CBFSVolumeIconService(this, iconService));
            // The registry is keyed by the bookmark's string form, so each mounted bookmark has
            // its own set of contexts.
            contexts = new ContextRegistry(bookmark.ToString());
        }

        /// <summary>
        /// Exposes the driver object so callers can configure it and call RegisterCbfsHandler on
        /// it.
        /// </summary>
        public CBFS FS => _fs;

        public Local mount(Path workdir)
        {
            // Mounts read-write by default through the overload that takes options.
            return mount(workdir, Filesystem.Options.readwrite);
        }

        public void unmount()
        {
            // Teardown goes from the drive letter filter to mounting points, media, storage and
            // letter; the finally block stops services even when a step throws.
            try
            {
                string letter = mountpoint?.getAbsolute();
                if (!string.IsNullOrEmpty(letter))
                {
                    // Turns the drive filter off for the drive letter, which is the first
                    // character of the mount path, e.g. 'Z' for "Z:\".
                    drives.Filter(letter[0], false);
                }

                if (_fs.Active)
                {
                    // The Stack is built in enumeration order, so points come off last-added
                    // first; a failed removal is ignored so the rest still go.
                    var mountingPoints = new Stack<MountingPoint>(_fs.MountingPoints);
                    while (mountingPoints.Count > 0)
                    {
                        var mp = mountingPoints.Pop();
                        try { _fs.RemoveMountingPoint(-1, mp.Name, mp.Flags, mp.AuthenticationId); } catch { }
                    }

                    // Only unmounts media while the driver reports active, so an unmount on an
                    // inactive driver skips the driver calls.
                    _fs.UnmountMedia(true);
                }

                if (_fs.StoragePresent)
                {
                    _fs.DeleteStorage(true);
                }

                if (mountpoint != null)
                {
                    diskletter.release(mountpoint);
                }
            }
            finally
            {
                // Runs on success or failure, so reachability polling stops, open operations close
                // and all contexts are disposed even if a driver call threw.
                reachability.stop();
                operations.close();
                contexts.Dispose();
            }
        }

        public FilesystemOperations getOperations()
        {
            return operations;
        }

        public ReloadService getReloadService()
        {
            return reload;
        }

        public VolumeService getVolumeService()
        {
            return diskletter;
        }

        public RevealService getRevealService()
        {
            return reveal;
        }

        public Reachability getReachabilityService()
        {
            return reachability;
        }

        public virtual Local getMountpoint()
        {
            return mountpoint;
        }

        // Events
        public static event EventHandler<Local> Ejected;

        // Methods from Filesystem.java interface
        public SyncQueue.Listener getListener() => Filesystem.__DefaultMethods.getListener(this);
        /// <summary>
        /// Each of these members forwards to the Filesystem interface's default implementation,
        /// passing this instance.
        /// </summary>
        public CacheCallbacks getCacheCallbacks() => Filesystem.__DefaultMethods.getCacheCallbacks(this);
        public FileOverlayIconService.Badge getBadge(Path file) => Filesystem.__DefaultMethods.getBadge(this, file);
        public FilesystemCache getCache() => Filesystem.__DefaultMethods.getCache(this);
        public PathFilenameComposer getComposer() => Filesystem.__DefaultMethods.getComposer(this);
        public object getFeature(java.lang.Class type) => Filesystem.__DefaultMethods.getFeature(this, type);
        public FilesystemDirectoryGenerations getGenerations() => Filesystem.__DefaultMethods.getGenerations(this);
        public FileHistory getHistory() => Filesystem.__DefaultMethods.getHistory(this);
        public Host getHost() => Filesystem.__DefaultMethods.getHost(this);
        public DirectoryIndexer getIndexer() => Filesystem.__DefaultMethods.getIndexer(this);
        public LocalCache getLocalCache() => Filesystem.__DefaultMethods.getLocalCache(this);
        public MetadataService getMetadataService() => Filesystem.__DefaultMethods.getMetadataService(this);
        public ConnectMode getMode() => Filesystem.__DefaultMethods.getMode(this);
        public Filesystem.State getMountStatus() => Filesystem.__DefaultMethods.getMountStatus(this);
        public FilesystemSessionPool getPool() => Filesystem.__DefaultMethods.getPool(this);
        public SyncQueue getQueue() => Filesystem.__DefaultMethods.getQueue(this);
        public SyncOperations getSyncOperations() => Filesystem.__DefaultMethods.getSyncOperations(this);
        public FileStatusService.Status getStatus(Path file) => Filesystem.__DefaultMethods.getStatus(this, file);
        public FileStatusService.Status getStatus(Path file, java.util.EnumSet flags) => Filesystem.__DefaultMethods.getStatus(this, file, flags);
        public VaultRegistry getVaultRegistry() => Filesystem.__DefaultMethods.getVaultRegistry(this);
        public java.util.concurrent.Future pause(Filesystem.Pause cause) => Filesystem.__DefaultMethods.pause(this, cause);
        public java.util.concurrent.Future resume(Filesystem.Resume cause) => Filesystem.__DefaultMethods.resume(this, cause);

        /// <summary>
        /// Hands the CBFS instance to the ICbfsSupport service from the Splat locator for driver
        /// setup, then returns this for chaining.
        /// </summary>
        Filesystem ch.renrinix.mountainduck.fs.Filesystem.setup()
        {
            DependencyResolverMixins.GetService<ICbfsSupport>(Locator.Current).Setup(_fs);
            return this;
        }

        public void monitor(Path directory, bool enable)
        {
            // Forwards to the operations, which turn change monitoring of the directory on or off.
            getOperations().monitor(directory, enable);
        }

        /// <summary>
        /// Subscribes every callback handler of this class to the given driver; calling it twice on
        /// one driver would subscribe each handler twice.
        /// </summary>
        public void RegisterCbfsHandler(CBFS fs)
        {
            fs.OnCanFileBeDeleted += CbFsCanFileBeDeleted;
            fs.OnCloseDirectoryEnumeration += CbFsCloseDirectoryEnumeration;
            fs.OnCloseFile += CbFsCloseFile;
            fs.OnCreateFile += CbFsCreateFile;
            fs.OnDeleteFile += CbFsDeleteFile;
            fs.OnEnumerateDirectory += CbFsEnumerateDirectory;
            fs.OnFlushFile += CbFsFlushFile;
            fs.OnGetFileInfo += CbFsGetFileInfo;
            fs.OnGetFileNameByFileId += CbFsGetFileNameByFileId;
            fs.OnGetVolumeId += CbFsGetVolumeId;
            fs.OnGetVolumeLabel += CbFsGetVolumeLabel;
            fs.OnGetVolumeSize += CbFsGetVolumeSize;
            fs.OnIsDirectoryEmpty += CbFsIsDirectoryEmpty;
            fs.OnMount += CbFsMount;
            fs.OnOpenFile += CbFsOpenFile;
            fs.OnReadFile += CbFsReadFile;
            fs.OnRenameOrMoveFile += CbFsRenameOrMoveFile;
            fs.OnSetFileSize += CbFsSetFileSize;
            fs.OnSetFileAttributes += CbFsSetFileAttributes;
            fs.OnSetVolumeLabel += CbFsSetVolumeLabel;
            fs.OnUnmount += CbFsUnmount;
            fs.OnWriteFile += CbFsWriteFile;
            fs.OnEjected += CbFsEjected;
        }

        private void CbFsCanFileBeDeleted(object sender, CBFSCanFileBeDeletedEventArgs args)
        {
            if (Log.isDebugEnabled())
            {
                Log.debug("CbFsCanFileBeDeleted: Filename " + args.FileName);
            }

            // Always allows deletion; the remote delete happens later in CbFsDeleteFile.
            args.CanBeDeleted = true;
        }

        private void CbFsCloseDirectoryEnumeration(object sender, CBFSCloseDirectoryEnumerationEventArgs args)
        {
            if (Log.isDebugEnabled())
            {
                Log.debug("CbFsCloseDirectoryEnumeration: directory " + args.DirectoryName);
            }

            // The enumeration context id is an nint cast to int, since registry ids are ints.
            if (!EnumerationContextRegistry.TryGetEnumerationContext(contexts, (int)args.EnumerationContext, out var ctxHandle, nameof(CbFsCloseDirectoryEnumeration)))
            {
                Log.warn("CbFsCloseDirectoryEnumeration: Context for " + args.DirectoryName + " not found.");
                return;
            }

            if (ctxHandle is null)
            {
                Log.warn("CbFsCloseDirectoryEnumeration: Context for " + args.DirectoryName + " invalid.");
                return;
            }

            // A false Release means this was not the last reference, so the context is disposed
            // anyway, since the enumeration is over.
            if (!ctxHandle.Release())
            {
                Log.warn("CbFsCloseDirectoryEnumeration: Force remove stale EnumerationContext for " + args.DirectoryName);
                ctxHandle.DangerousDispose();
            }
        }

        private void CbFsCloseFile(object sender, CBFSCloseFileEventArgs args)
        {
            if (Log.isDebugEnabled())
            {
                Log.debug($"CbFsCloseFile: Filename {args.FileName}, DeleteFile {args.PendingDeletion}");
            }

            // A missing context is only logged; the close still runs with a null context,
            // resolving the path by name.
            if (!FileContextRegistry.TryGetFileContext(contexts, (int)args.FileContext, out var ctxHandle, nameof(CbFsCloseFile)) || ctxHandle is null)
            {
                Log.warn($"CbFsCloseFile: Erroneously called with invalid FileContext {args.FileContext:X} ({ctxHandle?.Value.GetType().Name ?? "null"})");
            }

            try
            {
                FileContext ctx = ctxHandle?.Value;
                // With no context there is nothing to count, so the close is taken as the last
                // handle.
                bool lastHandle = ctxHandle?.Release() ?? true;
                Path file = ToPath(args.FileName, ctx, nameof(CbFsCloseFile));

                // Only when the last handle closes and the path is a file are the read and write
                // sessions closed; a write close can finish an upload of pending data.
                if (lastHandle && file.isFile())
                {
                    // The application that opened the file is passed to close so callbacks can
                    // attribute the operation; Application.notfound stands in when it is unknown.
                    Application app = ctx?.Application ?? Application.notfound;
                    operations.close(file, FilesystemCallbacks.Mode.read, app);
                    operations.close(file, FilesystemCallbacks.Mode.write, app);
                }
            }
            catch (Exception e)
            {
                _exceptionHandler.Handle(e, args);
            }
        }

        private void CbFsCreateFile(object sender, CBFSCreateFileEventArgs args)
        {
            string fileName = args.FileName;
            int desiredAccess = args.DesiredAccess;
            int attributes = args.Attributes;
            if (Log.isDebugEnabled())
            {
                Log.debug($"CbFsCreateFile: Filename {fileName}, DesiredAccess {desiredAccess}");
            }

            // ctxHandle is a ref to the handle inside contextHandle, so the using disposes
            // whatever ctxHandle holds when the method returns.
            using var contextHandle = default(LocalDisposable<FileContextHandle>);
            ref FileContextHandle ctxHandle = ref contextHandle.Disposable;
            // A create that already carries a live context is only logged; a new context is
            // registered regardless and its id replaces the old one.
            if (FileContextRegistry.TryGetFileContext(contexts, (int)args.FileContext, out ctxHandle, nameof(CbFsCreateFile)) && ctxHandle != null)
            {
                Log.warn("CbFsCreateFile: Found already-open FileContext for " + fileName);
            }

            // Access mode and creating application are captured now so later reads, writes and
            // closes on this handle can use them.
            var context = new FileContext
            {
                AccessMode = GetAccessMode(desiredAccess),
                Application = GetApplication(args.HandleInfo)
            };
            args.FileContext = (nint)FileContextRegistry.Register(contexts, context, out ctxHandle, nameof(CbFsCreateFile));

            AbstractPath.Type type;
            Action<FilesystemOperations, Path> create;
            // The directory attribute bit picks between mkdir and touch, and sets the path type
            // the composer gives the new Path.
            if (IsDirectory(attributes))
            {
                create = (o, p) => o.mkdir(p);
                type = AbstractPath.Type.directory;
            }
            else
            {
                create = (o, p) => o.touch(p);
                type = AbstractPath.Type.file;
            }

            string path = Translate(fileName);
            try
            {
                // Resolves the parent first, so a missing parent ends in the catch and the create
                // fails; e.g. "\docs\a.txt" gives parent "/docs" and name "a.txt".
                var parent = FindFile(workdir, PathNormalizer.parent(path, '/'));
                var file = getComposer().compose(parent, PathNormalizer.name(path), EnumSet.of(type));
                create.Invoke(operations, file);

                // Reached only after a successful create; the extra reference keeps the registered
                // context alive past the disposal at scope exit.
                ctxHandle.AddRef();
            }
            catch (Exception exception)
            {
                // If the handler returns false, the local handle is cleared so the using leaves
                // the registered context untouched; otherwise it is disposed at scope exit.
                ctxHandle = _exceptionHandler.Handle(exception, args) ? ctxHandle : null;
            }
        }

        private void CbFsDeleteFile(object sender, CBFSDeleteFileEventArgs args)
        {
            if (Log.isDebugEnabled())
            {
                Log.debug($"CbFsDeleteFile invoked with filename {args.FileName}");
            }

            try
            {
                Path file = FindFile(workdir, args.FileName);
                operations.delete(file, false);

                // Drops the cached write time so a later file with the same path doesn't inherit
                // it.
                ticksCache.remove(file.getAbsolute());
            }
            catch (Exception e)
            {
                _exceptionHandler.Handle(e, args);
            }
        }

        private void CbFsEjected(object sender, CBFSEjectedEventArgs e)
        {
            if (Log.isDebugEnabled())
            {
                Log.debug("CbFsEjected: Local " + mountpoint.getAbsolute());
            }

            // Raises the static Ejected event with this filesystem as sender and its mount point,
            // so listeners hear about ejection of any volume.
            Ejected?.Invoke(this, mountpoint);
        }

        private void CbFsEnumerateDirectory(object sender, CBFSEnumerateDirectoryEventArgs args)
        {
            string mask = args.Mask;
            bool restart = args.Restart;
            // Index-based enumeration is not supported; the value only appears in the debug log.
            string index = "unsupported";
            if (Log.isDebugEnabled())
            {
                Log.debug($"CbFsEnumerateDirectory: directory {args.DirectoryName}, mask {mask}, restart {restart}, index {index}");
            }

            using var contextHandle = default(LocalDisposable<EnumerationContextHandle>);

            ref EnumerationContextHandle ctxHandle = ref contextHandle.Disposable;
            try
            {
                Path parent = null;
                // A continued enumeration reuses the directory stored in its context, so the name
                // lookup is skipped after the first call.
                if (EnumerationContextRegistry.TryGetEnumerationContext(contexts, (int)args.EnumerationContext, out ctxHandle, nameof(CbFsEnumerateDirectory)) && ctxHandle != null)
                {
                    parent = ctxHandle.Value.Directory;
                }

                EnumerationContext context = ctxHandle?.Value;
                parent ??= FindFile(workdir, args.DirectoryName);
                Path found = null;

                // Wildcard masks stream entries from a listing; any other mask is taken as one
                // exact file name.
                if (mask.Contains("*") || mask.Contains("?"))
                {
                    // Restart throws away the current listing so a fresh one starts from the first
                    // entry.
                    if (restart && ctxHandle != null)
                    {
                        if (Log.isDebugEnabled()) Log.debug("Restart requested, delete existing context");
                        ctxHandle.Release();
                        ctxHandle = null;
                    }

                    FilesystemListProgressListener next;
                    if (ctxHandle is null)
                    {
                        if (Log.isDebugEnabled()) Log.debug("No context available, creating a new one and starting listworker");
                        // Starts listing the directory into a deque-based listener; each next()
                        // call then returns the next entry, or null when done.
                        next = operations.list(parent, new DequeFilesystemListProgressListener(bookmark));
                        context = new EnumerationContext { Listener = next, Directory = parent };
                        args.EnumerationContext = (nint)EnumerationContextRegistry.Register(contexts, context, out ctxHandle, nameof(CbFsEnumerateDirectory));
                    }
                    else
                    {
                        next = context.Listener;
                        if (next is null)
                        {
                            Log.error("No listener available in current context");
                            args.FileFound = false;
                            return;
                        }
                    }

                    found = next.next();
                    // Entries whose names don't match the mask are skipped with the Like
                    // extension; "*" matches all, so the check is skipped for it.
                    if (!mask.Equals("*") && found != null)
                    {
                        while (found != null && !found.getName().Like(mask))
                        {
                            if (Log.isDebugEnabled()) Log.debug($"Skip {found} since it does not match {mask}");
                            found = next.next();
                        }
                    }

                    args.FileFound = found != null;
                }
                else
                {
                    try
                    {
                        if (context != null)
                        {
                            // Each exact-name mask is reported once per context, so the repeat
                            // call gets FileFound false, which ends the driver's enumeration.
                            if (context.MaskReturned(mask))
                            {
                                args.FileFound = false;
                            }
                            else
                            {
                                // FindFile throws NotfoundException for a missing name, which the
                                // catch below turns into FileFound false.
                                found = FindFile(parent, mask);
                                args.FileFound = true;
                                context.AddMask(mask);
                            }
                        }
                        else
                        {
                            if (Log.isDebugEnabled()) Log.debug("No context available for masked query");
                            // This context holds no listener or directory, only the set of masks
                            // already returned.
                            context = new EnumerationContext();
                            args.EnumerationContext = (nint)EnumerationContextRegistry.Register(contexts, context, out ctxHandle, nameof(CbFsEnumerateDirectory));

                            found = FindFile(parent, mask);
                            context.AddMask(mask);
                            args.FileFound = true;
                        }
                    }
                    catch (NotfoundException)
                    {
                        args.FileFound = false;
                    }
                }

                if (args.FileFound)
                {
                    args.FileName = found.getName();
                    // Each lambda selects the args property that ToAttributes fills through
                    // Assign.
                    ToAttributes(args,
                        found,
                        _ => _.CreationTime,
                        _ => _.LastAccessTime,
                        _ => _.LastWriteTime,
                        _ => _.Size,
                        _ => _.AllocationSize,
                        _ => _.FileId,
                        _ => _.Attributes
                    );
                }

                // Keeps one more reference on the context for the next call, whether or not an
                // entry was found; the disposal at scope exit balances it.
                ctxHandle.AddRef();
            }
            catch (Exception exception)
            {
                // On a false result the handler keeps the context alive by taking a reference, as
                // on success.
                if (!_exceptionHandler.Handle(exception, args))
                {
                    ctxHandle.AddRef();
                }
            }
        }

        private void CbFsFlushFile(object sender, CBFSFlushFileEventArgs args)
        {
            // Only logs; an empty or blank name stands for a flush of every file, and nothing is
            // sent to the operations either way.
            if (string.IsNullOrWhiteSpace(args.FileName))
            {
                if (Log.isDebugEnabled())
                {
                    Log.debug("CbFsFlushFile: ALL FILES");
                }
            }
            else
            {
                if (Log.isDebugEnabled())
                {
                    Log.debug("CbFsFlushFile: " + args.FileName);
                }
            }
        }

        private void CbFsGetFileInfo(object sender, CBFSGetFileInfoEventArgs args)
        {
            if (Log.isDebugEnabled())
            {
                Log.debug("CbFsGetFileInfo: " + args.FileName);
            }

            try
            {
                Path file = FindFile(workdir, args.FileName);

                // Fresh attributes come from the server only for names on the nocache list that
                // are neither blacklisted nor lock owners and aren't open for writing; all other
                // files use known attributes.
                if (FilesystemFilenameBlacklist.nocache.contains(file) && !FilesystemFilenameBlacklist.blacklist.contains(file) &&
                    !FilesystemFilenameBlacklist.lockowner.contains(file) && !operations.contains(file, FilesystemCallbacks.Mode.write))
                {
                    file.withAttributes(
                        operations.getattr(file, FilesystemCallbacks.Flags.online)
                    );
                }

                ToAttributes(args,
                    file,
                    _ => _.CreationTime,
                    _ => _.LastAccessTime,
                    _ => _.LastWriteTime,
                    _ => _.Size,
                    _ => _.AllocationSize,
                    _ => _.FileId,
                    _ => _.Attributes
                );

                args.FileExists = true;
                // Reports the name as stored remotely, which can differ in case from the name
                // asked for.
                args.RealFileName = file.getName();
            }
            catch (NotfoundException)
            {
                if (Log.isDebugEnabled())
                {
                    Log.debug("File " + args.FileName + " not found in cache");
                }
                args.FileExists = false;
            }
        }

        private void CbFsGetFileNameByFileId(object sender, CBFSGetFileNameByFileIdEventArgs args)
        {
            // Looks the path up by id and returns it relative to workdir, e.g.
            // "/home/u/docs/a.txt" against "/home/u" gives "docs/a.txt".
            var file = fileid.reverse(args.FileId);
            args.FilePath = PathRelativizer.relativize(
                workdir.getAbsolute(),
                file.getAbsolute()
            );
        }

        private void CbFsGetVolumeId(object sender, CBFSGetVolumeIdEventArgs args)
        {
            if (Log.isDebugEnabled())
            {
                Log.debug("CbFsGetVolumeId invoked");
            }

            args.VolumeId = _volumeId;
        }

        private void CbFsGetVolumeLabel(object sender, CBFSGetVolumeLabelEventArgs args)
        {
            if (Log.isDebugEnabled())
            {
                Log.debug("CbFsGetVolumeLabel invoked");
            }

            // The bookmark's display name, cut to at most 32 characters by SanitizeVolumeName.
            args.Buffer = SanitizeVolumeName(BookmarkNameProvider.toString(bookmark));
        }

        private void CbFsGetVolumeSize(object sender, CBFSGetVolumeSizeEventArgs args)
        {
            if (Log.isDebugEnabled())
            {
                Log.debug("CbFsGetVolumeSize invoked");
            }

            // The sector size comes from the driver's SectorSize setting as a string and is parsed
            // to an int.
            int sectorSize = int.Parse(_fs.Config("SectorSize"));
            try
            {
                // Tries an online quota first; on any failure it logs and retries with the offline
                // value, and only a second failure reaches the exception handler.
                Quota.Space quota = operations.quota(workdir, FilesystemCallbacks.Flags.online);

                SetVolumeSize(args, quota, sectorSize);
            }
            catch (Exception e)
            {
                Log.warn($"Ignore failure {e}");
                try
                {
                    Quota.Space quota = operations.quota(workdir, FilesystemCallbacks.Flags.offline);
                    SetVolumeSize(args, quota, sectorSize);
                }
                catch (Exception e2)
                {
                    _exceptionHandler.Handle(e2, args);
                }
            }
        }

        private static void SetVolumeSize(CBFSGetVolumeSizeEventArgs args, Quota.Space space, int sectorSize)
        {
            try
            {
                // Only the sum is checked for overflow; e.g. with 512-byte sectors, 1000 used and
                // 4096 available give 5096 / 512 = 9 total and 4096 / 512 = 8 available sectors,
                // rounded down.
                args.TotalSectors = checked(space.used.longValue() + space.available.longValue()) / sectorSize;
                args.AvailableSectors = space.available.longValue() / sectorSize;
            }
            catch (OverflowException)
            {
                // On overflow the totals fall back to MaxDiskSize divided by the sector size, and
                // available space is that limit less the used bytes.
                args.TotalSectors = MaxDiskSize / sectorSize;
                args.AvailableSectors = (MaxDiskSize - space.used.longValue()) / sectorSize;
            }
        }

        private void CbFsIsDirectoryEmpty(object sender, CBFSIsDirectoryEmptyEventArgs args)
        {
            if (Log.isDebugEnabled())
            {
                Log.debug("CbFsIsDirectoryEmpty: " + args.DirectoryName);
            }

            try
            {
                Path file = FindFile(workdir, args.DirectoryName);
                // A disabled progress listener keeps this probe from reporting progress while
                // listing.
                FilesystemListProgressListener list = new DequeFilesystemListProgressListener(bookmark,
                    new DisabledProgressListener());

                operations.list(file, list);
                Path f = list.next();

                // Only the first listed entry is checked: any name other than "." or ".." means
                // the directory holds something.
                if (f != null && f.getName() != "." && f.getName() != "..")
                {
                    args.IsEmpty = false;
                    return;
                }

                args.IsEmpty = true;
            }
            catch (Exception e)
            {
                _exceptionHandler.Handle(e, args);
            }
        }

        private void CbFsMount(object sender, CBFSMountEventArgs args)
        {
            if (Log.isDebugEnabled())
            {
                Log.debug("CbFsMount invoked");
            }
        }

        private void CbFsOpenFile(object sender, CBFSOpenFileEventArgs args)
        {
            string fileName = args.FileName;
            int desiredAccess = args.DesiredAccess;
            int fileAttributes = args.Attributes;
            int shareMode = args.ShareMode;
            if (Log.isDebugEnabled())
            {
                Log.debug($"CbFsOpenFile: {fileName}, desiredAccess {desiredAccess}, fileAttributes {fileAttributes}, shareMode {shareMode}");
            }

            using var contextHandle = default(LocalDisposable<FileContextHandle>);
            ref FileContextHandle ctxHandle = ref contextHandle.Disposable;
            // A successful lookup that still yields a null handle is treated as an internal error,
            // without creating a new context.
            if (FileContextRegistry.TryGetFileContext(contexts, (int)args.FileContext, out ctxHandle, nameof(CbFsOpenFile)) && ctxHandle is null)
            {
                if (Log.isDebugEnabled())
                {
                    Log.debug("CbFsOpenFile: Retrieved bad context for " + fileName);
                }

                CBFSExceptionHandler.Set(args, Windows.Win32.Foundation.WIN32_ERROR.ERROR_INTERNAL_ERROR);
                return;
            }

            var context = ctxHandle?.Value;
            // A reopen on an existing context takes another reference on it; otherwise a fresh
            // context is registered and its id is handed back to the driver.
            if (ctxHandle != null)
            {
                ctxHandle.AddRef();
            }
            else
            {
                args.FileContext = (nint)FileContextRegistry.Register(contexts, context = new FileContext(), out ctxHandle, nameof(CbFsOpenFile));
            }

            Path file;
            try
            {
                file = FindFile(workdir, fileName);
            }
            catch (Exception exception)
            {
                // On a false handler result the local is cleared so the scope-end disposal leaves
                // the context in the registry.
                ctxHandle = _exceptionHandler.Handle(exception, args) ? ctxHandle : null;
                return;
            }

            context.AccessMode = GetAccessMode(desiredAccess);
            // A LockedException kept from an earlier open is replayed on write opens, so they fail
            // at once instead of trying the server again.
            if (context.AccessMode.contains(FilesystemCallbacks.Mode.write) && context.exception != null &&
                _exceptionHandler.Handle(context.exception, args))
            {
                return;
            }

            try
            {
                // A file already open for writing is not reopened, so an open that truncates
                // reuses the running write session.
                if (operations.contains(file, FilesystemCallbacks.Mode.write))
                {
                    if (Log.isDebugEnabled())
                    {
                        Log.debug($"Discard open for previously opened file {fileName} to truncate");
                    }

                    ctxHandle.AddRef();
                    return;
                }

                context.Application ??= GetApplication(args.HandleInfo);
                // The current attribute size is passed as the file length for the open.
                operations.open(file, context.AccessMode, java.lang.Long.valueOf(file.attributes().getSize()), context.Application);
                // Storing the file id lets ToPath find this file from its context later without
                // another name lookup.
                context.FileId = (java.lang.Long)fileid.getOrCreate(file);

                ctxHandle.AddRef();
            }
            catch (Exception exception)
            {
                if (exception is LockedException)
                {
                    // Only a lock failure is kept on the context, where later write opens and
                    // writes read it.
                    context.exception = exception;
                }
                ctxHandle = _exceptionHandler.Handle(exception, args) ? ctxHandle : null;
            }
        }

        private void CbFsReadFile(object sender, CBFSReadFileEventArgs args)
        {
            string fileName = args.FileName;
            long position = args.Position;
            var buffSize = (int)args.BytesToRead;
            if (Log.isDebugEnabled())
            {
                Log.debug($"CbFsReadFile: {fileName}, position {position}, bytesToRead {buffSize}, bufferSize {buffSize}");
            }

            // Resolves the file through the handle's context; with no context, the read fails with
            // an internal error code.
            var lookup = ToPath((args.FileContext, fileName, args.HandleInfo), nameof(CbFsReadFile));
            if (!lookup.found)
            {
                CBFSExceptionHandler.Set(args, lookup.error);
                return;
            }

            Path file = lookup.file;

            ArrayPool<byte> sharedPool = ArrayPool<byte>.Shared;
            // Rent can return a larger array than asked for; buffSize bytes are copied from it and
            // it goes back to the pool unwiped in the finally block.
            byte[] bytesRead = sharedPool.Rent(buffSize);

            try
            {
                args.BytesRead = operations.read(file, bytesRead, position, buffSize);
                // Wraps the driver's native buffer pointer without owning it, so disposing the
                // wrapper does not free the memory.
                using var buf = new CbfsBuffer(args.Buffer, buffSize);
                buf.WriteArray(0, bytesRead, 0, buffSize);
            }
            catch (Exception e)
            {
                _exceptionHandler.Handle(e, args);
            }
            finally
            {
                sharedPool.Return(bytesRead, clearArray: false);
            }
        }

        private void CbFsRenameOrMoveFile(object sender, CBFSRenameOrMoveFileEventArgs args)
        {
            if (Log.isDebugEnabled())
            {
                Log.debug("CbFsRenameOrMoveFile: " + args.FileName + ", newFilename " + args.NewFileName);
            }

            try
            {
                var file = FindFile(workdir, args.FileName);
                if (file.isFile())
                {
                    // Closes any write session on the source first, so pending writes finish
                    // before the path changes.
                    operations.close(file, FilesystemCallbacks.Mode.write, Application.notfound);
                }

                // The target is composed from workdir and the translated new name with the
                // source's type, so "\a\b.txt" becomes workdir plus "/a/b.txt".
                Path to = new SimplePathNameComposer().compose(workdir, Translate(args.NewFileName), file.getType());
                operations.rename(file, to);

                // Moves a cached write time to the new path, so the time a client set survives the
                // rename.
                if (ticksCache.contains(file.getAbsolute()))
                {
                    ticksCache.put(to.getAbsolute(), ticksCache.get(file.getAbsolute()));
                    ticksCache.remove(file.getAbsolute());
                }
            }
            catch (Exception e)
            {
                _exceptionHandler.Handle(e, args);
            }
        }

        private void CbFsSetFileAttributes(object sender, CBFSSetFileAttributesEventArgs args)
        {
            DateTime timeCreation = args.CreationTime;
            DateTime timeAccess = args.LastAccessTime;
            DateTime timeWrite = args.LastWriteTime;
            int fileAttributes = args.Attributes;
            if (Log.isDebugEnabled())
            {
                Log.debug($"CbFsSetFileAttributes: {args.FileName}, creationTime {timeCreation}, lastAccessTime {timeAccess}, lastWriteTime {timeWrite}, fileAttributes {fileAttributes}");
            }

            var lookup = ToPath((args.FileContext, args.FileName, args.HandleInfo), nameof(CbFsSetFileAttributes));
            if (!lookup.found)
            {
                CBFSExceptionHandler.Set(args, lookup.error);
                return;
            }

            var file = lookup.file;

            // A zero file time means the caller left that field unset.
            if (timeWrite.ToFileTime() != 0)
            {
                // Only update if time is specified
                ticksCache.put(file.getAbsolute(), timeWrite.Ticks);
            }

            try
            {
                // setattr is called only when at least one time is given, and each unset time goes
                // as null so it stays as it is.
                if (timeCreation.ToFileTime() != 0 ||
                    timeWrite.ToFileTime() != 0 ||
                    timeAccess.ToFileTime() != 0)
                {
                    operations.setattr(file,
                        timeCreation.ToFileTime() != 0 ? new java.lang.Long(ConvertDateTimeToJavaMilliseconds(timeCreation)) : null,
                        timeWrite.ToFileTime() != 0 ? new java.lang.Long(ConvertDateTimeToJavaMilliseconds(timeWrite)) : null,
                        timeAccess.ToFileTime() != 0 ? new java.lang.Long(ConvertDateTimeToJavaMilliseconds(timeAccess)) : null
                    );
                }
            }
            catch (Exception e)
            {
                _exceptionHandler.Handle(e, args);
            }
        }

        private void CbFsSetFileSize(object sender, CBFSSetFileSizeEventArgs args)
        {
            if (Log.isDebugEnabled())
            {
                Log.debug($"CbFsSetFileSize: {args.FileName}, endOfFile {args.Size}");
            }

            // A call with no context returns without an error, so it succeeds without changing the
            // size.
            if (args.FileContext == IntPtr.Zero)
            {
                if (Log.isDebugEnabled())
                {
                    Log.debug("CbFsSetFileSize: no context specified");
                }

                return;
            }

            var lookup = ToPath((args.FileContext, args.FileName, args.HandleInfo), nameof(CbFsSetFileSize));
            if (!lookup.found)
            {
                CBFSExceptionHandler.Set(args, lookup.error);
                return;
            }

            Path file = lookup.file;

            try
            {
                operations.truncate(file, args.Size);
            }
            catch (Exception e)
            {
                _exceptionHandler.Handle(e, args);
            }
        }

        private void CbFsSetVolumeLabel(object sender, CBFSSetVolumeLabelEventArgs args)
        {
            if (Log.isDebugEnabled())
            {
                Log.debug("CbFsSetVolumeLabel: " + args.VolumeLabel);
            }

            // Labels come from the bookmark name and can't be changed; the driver gets
            // ERROR_NOT_SUPPORTED.
            CBFSExceptionHandler.Set(args, Windows.Win32.Foundation.WIN32_ERROR.ERROR_NOT_SUPPORTED);
        }

        private void CbFsUnmount(object sender, CBFSUnmountEventArgs args)
        {
            if (Log.isDebugEnabled())
            {
                Log.debug("CbFsUnmount invoked");
            }
        }

        private void CbFsWriteFile(object sender, CBFSWriteFileEventArgs args)
        {
            string fileName = args.FileName;
            var bufferSize = (int)args.BytesToWrite;
            if (Log.isDebugEnabled())
            {
                Log.debug($"CbFsWriteFile: {fileName}, position {args.Position}, bufferSize {args.BytesToWrite}, bytesToWrite {args.BytesToWrite}");
            }

            // A write needs a valid context; without one the driver gets ERROR_INTERNAL_ERROR.
            if (!FileContextRegistry.TryGetFileContext(contexts, (int)args.FileContext, out var ctxHandle, nameof(CbFsWriteFile)) || ctxHandle is null)
            {
                Log.error("Missing context for " + fileName);
                CBFSExceptionHandler.Set(args, Windows.Win32.Foundation.WIN32_ERROR.ERROR_INTERNAL_ERROR);
                return;
            }

            var context = ctxHandle.Value;

            // A lock or quota error stored earlier on this context fails the write at once.
            if (context.exception != null && _exceptionHandler.Handle(context.exception, args))
            {
                return;
            }

            ArrayPool<byte> sharedPool = ArrayPool<byte>.Shared;
            byte[] bytesWritten = sharedPool.Rent(bufferSize);
            try
            {
                Path file = ToPath(fileName, context, nameof(CbFsWriteFile));
                using var buf = new CbfsBuffer(args.Buffer, bufferSize);
                // Copies the driver's bytes into the rented array before handing them to the
                // operations.
                buf.ReadArray(0, bytesWritten, 0, bufferSize);
                args.BytesWritten = operations.write(file, bytesWritten, bufferSize, args.Position);
            }
            catch (Exception e)
            {
                if (e is QuotaException)
                {
                    // A quota failure is kept on the context, so later writes on this handle fail
                    // at once.
                    context.exception = e;
                }
                _exceptionHandler.Handle(e, args, true);
            }
            finally
            {
                sharedPool.Return(bytesWritten, clearArray: false);
            }
        }

        /// <summary>
        /// Public so other code can resolve driver file names against a root; e.g. "\" returns
        /// workdir itself, "\a.txt" is found directly in workdir.
        /// </summary>
        public Path FindFile(Path workdir, string input)
        {
            string path = Translate(input);
            if ('/'.ToString().Equals(path))
            {
                return workdir;
            }

            if ('/'.ToString().Equals(PathNormalizer.parent(path, '/')))
            {
                return operations.find(workdir, PathNormalizer.name(path));
            }

            // Deeper paths compose the parent as a directory below workdir, e.g. "/docs/sub/a.txt"
            // looks up "a.txt" in workdir plus "/docs/sub".
            var parent = getComposer().compose(workdir, PathNormalizer.parent(path, '/'),
                EnumSet.of(AbstractPath.Type.directory));
            return operations.find(parent, PathNormalizer.name(path));
        }

        /// <summary>
        /// The property lambda must be a plain property access such as _ =&gt; _.Size, since its
        /// body is cast to MemberExpression and PropertyInfo; it returns the value for logging.
        /// </summary>
        internal static TValue Assign<T, TValue>(
            T target,
            TValue value,
            Expression<Func<T, TValue>> property)
        {
            ((PropertyInfo)((MemberExpression)property.Body).Member).SetValue(target, value);
            return value;
        }

        private string SanitizeVolumeName(string buffer)
        {
            // Abbreviates names longer than 32 characters with an ellipsis so the result stays
            // within 32; shorter names pass unchanged.
            return StringUtils.abbreviate(buffer, 32);
        }

        private java.util.EnumSet GetAccessMode(int desiredAccess)
        {
            // Read is taken out if bit 1 is clear; bit 2 or 256 adds write; bit 65536 adds delete.
            // E.g. 256 gives {write}, 0 empties the set and falls back to {read}.
            var openMode = java.util.EnumSet.of(FilesystemCallbacks.Mode.read);
            if ((desiredAccess & 1) == 0)
            {
                openMode.remove(FilesystemCallbacks.Mode.read);
            }

            if ((desiredAccess & 2) != 0 || (desiredAccess & 256) != 0)
            {
                openMode.add(FilesystemCallbacks.Mode.write);
            }

            if ((desiredAccess & 65536) != 0)
            {
                openMode.add(FilesystemCallbacks.Mode.delete);
            }

            if (openMode.isEmpty())
            {
                openMode.add(FilesystemCallbacks.Mode.read);
            }

            return openMode;
        }

        private Application GetApplication(long handleInfo)
        {
            try
            {
                // Finds the process that created the handle by its id and uses its main module
                // path; any failure, such as a process that has already exited, gives
                // Application.notfound.
                var application = new Application(
                    Process.GetProcessById(_fs.GetHandleCreatorProcessId(handleInfo)).MainModule.FileName);
                if (Log.isDebugEnabled())
                {
                    Log.debug($"Set application {application} from handle in context");
                }

                return application;
            }
            catch (Exception e)
            {
                Log.warn("Failure " + e.Message + " obtaining process from handle in context");
                return Application.notfound;
            }
        }

        /// <summary>
        /// Returns a found flag, the file and an error code, so callers can set
        /// ERROR_INTERNAL_ERROR on their args without catching exceptions.
        /// </summary>
        private (bool found, Path file, Windows.Win32.Foundation.WIN32_ERROR error) ToPath((nint context, string fileName, long handleInfo) info, [CallerMemberName] string caller = null)
        {
            if (FileContextRegistry.TryGetFileContext(contexts, (int)info.context, out var ctxHandle, nameof(ToPath)) && ctxHandle != null)
            {
                return (true, ToPath(info.fileName, ctxHandle.Value, caller), Windows.Win32.Foundation.WIN32_ERROR.ERROR_SUCCESS);
            }
            Log.error(caller + ": Missing context for " + info.fileName);
            return (false, null, Windows.Win32.Foundation.WIN32_ERROR.ERROR_INTERNAL_ERROR);
        }

        private Path ToPath(string fileName, FileContext context, [CallerMemberName] string caller = null)
        {
            // When the cbfs.filecontext.cache.enable preference is off, every call resolves the
            // name again against the operations' workdir.
            if (!PreferencesFactory.get().getBoolean("cbfs.filecontext.cache.enable"))
            {
                return FindFile(operations.getWorkdir(), fileName);
            }
            Path file;
            var fileId = context?.FileId;
            if (fileId != null)
            {
                // A file id stored on the context maps back to its path, so a file renamed while
                // open keeps resolving to the path recorded for that id.
                file = fileid.reverse(fileId);
                Log.info($"{caller}: Return file {file} from user context");
            }
            else
            {
                file = FindFile(operations.getWorkdir(), fileName);
                if (context == null)
                {
                    Log.error(caller + ": Received null context " + fileName);
                }
                else
                {
                    // Stores the id after the first lookup, so later calls on the same handle skip
                    // FindFile.
                    context.FileId = (java.lang.Long)fileid.getOrCreate(file);
                }
            }
            return file;
        }

        private bool IsDirectory(int attributes)
        {
            return (attributes & FILE_ATTRIBUTE_DIRECTORY) != 0;
        }

        private void ToAttributes<T>(T t,
            Path file,
            Expression<Func<T, DateTime>> creationTime, Expression<Func<T, DateTime>> lastAccessTime,
            Expression<Func<T, DateTime>> lastWriteTime,
            Expression<Func<T, long>> size, Expression<Func<T, long>> allocationSize, Expression<Func<T, long>> fileId,
            Expression<Func<T, long>> fileAttributes
        )
        {
            PathAttributes attr = file.attributes();

            // Assume missing time from API means we should use the same value for all times - the last modification date
            DateTime timeWrite = ToDateTime(attr.getModificationDate());

            // A cached write time wins only if it is within one second of the remote time; e.g.
            // cached 10:00:00.750 with remote 10:00:00.000 keeps 10:00:00.750, while a 5 second
            // gap drops the cache entry.
            if (ticksCache.contains(file.getAbsolute()))
            {
                var lastWrite = new DateTime((long)ticksCache.get(file.getAbsolute()));
                var mtime = timeWrite;
                double difference = Math.Abs((mtime - lastWrite).TotalSeconds);
                if (difference <= 1)
                {
                    timeWrite = lastWrite;
                }
                else
                {
                    if (Log.isDebugEnabled())
                    {
                        Log.debug($"Cached ticks for {file.getAbsolute()} and mtime {mtime} differ by {difference} seconds - invalidate");
                    }
                    ticksCache.remove(file.getAbsolute());
                }
            }

            DateTime timeWrite2 = Assign(t,
                timeWrite,
                lastWriteTime);
            // A creation or access date of -1 means missing and takes the final write time.
            DateTime timeCreation = Assign(
                t,
                attr.getCreationDate() == -1 ? timeWrite : ToDateTime(attr.getCreationDate()),
                creationTime);
            DateTime timeAccess = Assign(
                t,
                attr.getAccessedDate() == -1 ? timeWrite : ToDateTime(attr.getAccessedDate()),
                lastAccessTime);

            long metasize = attr.getSize();
            // Size and allocation size both get the remote size; no rounding up to clusters is
            // done.
            Assign(t,
                metasize,
                size);
            Assign(t,
                metasize,
                allocationSize);
            // updateOrCreate gives the same id as earlier lookups for this path, which
            // CbFsGetFileNameByFileId later turns back into a path.
            Assign(
                t,
                ((java.lang.Long)fileid.updateOrCreate(file)).longValue(),
                fileId
            );
            var fileAttr = ToFileAttributes(file.getType());
            // Names the browser filter rejects are shown as hidden; paths without write permission
            // are shown as read-only.
            if (!_hiddenFilter.accept(file))
            {
                fileAttr |= FileAttributes.Hidden;
            }

            if (!attr.getPermission().isWritable())
            {
                fileAttr |= FileAttributes.ReadOnly;
            }

            // The enum is cast to int and passed as a long for the long Attributes property.
            Assign<T, long>(
                t,
                (int)fileAttr,
                fileAttributes
            );
            if (Log.isDebugEnabled())
            {
                Log.debug($"ToAttributes: {attr}, creationTime {timeCreation}, lastAccessTime {timeAccess}, lastWriteTime {timeWrite2}, fileAttributes {fileAttr}, allocationSize {metasize}, endOfFile {metasize}");
            }
        }

        private DateTime ToDateTime(long fsTimestamp)
        {
            // -1 marks a missing timestamp and maps to WIN32_EPOCH_DATE, like any converted date
            // earlier than it.
            if (fsTimestamp != -1)
            {
                var d = ConvertJavaMillisecondsToDateTime(fsTimestamp);

                // Adjust for edge cases where a date is out of bounds for Windows format.
                if (d < WIN32_EPOCH_DATE)
                {
                    return WIN32_EPOCH_DATE;
                }

                return d;
            }

            return WIN32_EPOCH_DATE;
        }

        private FileAttributes ToFileAttributes(java.util.EnumSet type)
        {
            // Every entry starts as Normal and directories add Directory; Hidden and ReadOnly are
            // added by ToAttributes.
            FileAttributes fileAttrs = FileAttributes.Normal;

            if (type.contains(AbstractPath.Type.directory))
            {
                fileAttrs |= FileAttributes.Directory;
            }

            return fileAttrs;
        }

        private string Translate(string pathName)
        {
            // Double backslashes are replaced before single ones, so "\\a\b" and "\a\b" both
            // become "/a/b".
            return pathName.Replace(@"\\", "/").Replace(@"\", "/");
        }

        private ref partial struct LocalDisposable<T> where T : IDisposable
        {
            private T disposable;
            private bool disposedValue;

            /// <summary>
            /// Guarded by a flag so a second Dispose call does nothing.
            /// </summary>
            public void Dispose()
            {
                if (!disposedValue)
                {
                    disposedValue = true;

                    (disposable ?? (disposable = default))?.Dispose();
                }
            }
        }

        /// <summary>
        /// A SafeBuffer over memory the driver owns, made with ownsHandle false so it reads and
        /// writes the memory without freeing it.
        /// </summary>
        private class CbfsBuffer : SafeBuffer
        {
            public CbfsBuffer(nint ptr, long size) : base(false)
            {
                SetHandle(ptr);
                // Sets the byte length, so ReadArray and WriteArray calls outside the driver's
                // buffer size throw.
                Initialize((ulong)size);
            }

            protected override bool ReleaseHandle()
            {
                // Returns true without freeing anything, since the driver owns the memory.
                return true;
            }
        }
    }
}
