/*
 * Connects a Windows Cloud Files sync root to a mounted remote bookmark, with placeholders on disk
 * standing for remote files. The constructor builds a raw operations object, then layers metadata,
 * file-id mapping, delayed submitters and cache-callback decorators over it into the operations
 * used by everything else. Platform callbacks such as fetch data, fetch placeholders, delete,
 * rename and dehydrate enter through explicit interface wrappers, which log escaped exceptions and
 * answer the request with a failure status. Local changes pass from the watcher and event queue
 * into a persisted tape queue. A background thread drains that queue into create, change, move and
 * delete handlers that call the remote operations. mount starts these pieces and unmount stops
 * them and disconnects, both holding a process-wide mutex around the Cloud Files connection.
 */
using Ch.Cyberduck.Core;
using Ch.Cyberduck.Core.Date;
using Ch.Renrinix.Mountainduck.Cloudfiles.Operations;
using Ch.Renrinix.Mountainduck.Cloudfiles.Operations.Internal;
using Ch.Renrinix.Mountainduck.Cloudfiles.Sync;
using Ch.Renrinix.Mountainduck.Core.Fs;
using CfWrapper;
using com.dd.plist;
using com.squareup.tape2;
using org.apache.logging.log4j;
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Pipelines;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.fs.badge;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.sync;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.conflict;
using ch.renrinix.mountainduck.sync.history;
using ch.renrinix.mountainduck.sync.@lock;
using ch.renrinix.mountainduck.sync.metadata;
using ch.renrinix.mountainduck.sync.option;
using ch.renrinix.mountainduck.sync.quota;
using ch.renrinix.mountainduck.sync.queue;
using ch.renrinix.mountainduck.sync.queue.tape;
using ch.renrinix.mountainduck.sync.status;
using ch.renrinix.mountainduck.indexer;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.diagnostics;
using ch.cyberduck.core.io;
using ch.cyberduck.core.local;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.synchronization;
using ch.cyberduck.core.threading;
using ch.cyberduck.core.worker;
using java.util;
using Windows.Security.Cryptography;
using Path = ch.cyberduck.core.Path;
using ThreadPool = ch.cyberduck.core.threading.ThreadPool;
using NTSTATUS = Windows.Win32.Foundation.NTSTATUS;
using WatcherChangeTypes = System.IO.WatcherChangeTypes;

namespace Ch.Renrinix.Mountainduck.Cloudfiles
{
    /// <summary>
    /// Exposed to COM under a fixed identifier. The public callback methods do the work. The
    /// explicit ICloudFilesHandler and IOnDemandCloudFilesHandler implementations further down wrap
    /// them so that no exception escapes into the platform callback.
    /// </summary>
    [ComVisible(true)]
    [Guid("66381239-C2AE-4A47-8523-D3786401EBCF")]
    public sealed class CloudFilesFilesystem : Filesystem, MountStatus, ICloudFilesHandler, IOnDemandCloudFilesHandler
    {
        /// <summary>
        /// Byte order mark of Encoding.Unicode, which is little-endian UTF-16. EnsureUnicode
        /// compares a file's first bytes against it and writes it when they differ.
        /// </summary>
        private static readonly byte[] UTF16Preamble = Encoding.Unicode.GetPreamble();

        private static readonly Logger Log = LogManager.getLogger(typeof(CloudFilesFilesystem).FullName);
        /// <summary>
        /// Separate logger that records one entry for each fetchdata, fetchplaceholders and change
        /// request, with the requesting process where one is known.
        /// </summary>
        private static readonly Logger Audit = LogManager.getLogger("audit.cloudfiles");

        // SHFOLDERCUSTOMSETTINGS mask for the icon file and force-write mode
        private const uint FolderCustomSettingsMaskIconFile = global::Windows.Win32.PInvoke.FCSM_ICONFILE;
        /// <summary>
        /// Passed as the write mode so that the icon setting is written even if a custom setting
        /// already exists.
        /// </summary>
        private const uint FolderCustomSettingsForceWrite = global::Windows.Win32.PInvoke.FCS_FORCEWRITE;

        /// <summary>
        /// Static, so a single mutex is shared by every instance in the process. mount and unmount
        /// hold it around cf.Connect and cf.Disconnect, so only one instance connects or
        /// disconnects at a time.
        /// </summary>
        public static Mutex ApiMutex { get; } = new();

        private readonly Host bookmark;
        /// <summary>
        /// Holds the decorated chain built in the constructor (logging, file history, retry), not
        /// the undecorated instance that the constructor's local variable of the same name refers
        /// to.
        /// </summary>
        private readonly CacheCallbacks callbacks;
        private readonly CloudFiles cf;
        private readonly CloudFilesPathResolver cfresolver;
        /// <summary>
        /// The delete, truncate, state and update submitters queue work for later. Flush pushes out
        /// whatever they are holding.
        /// </summary>
        private readonly CacheDeleteDelayedSubmitter delete;
        private readonly CloudFilesExceptionHandler exceptionHandler;
        private readonly LocalAliasResolver alias;
        /// <summary>
        /// Maps file ids to remote paths. It consults the working set before the
        /// CloudFiles-specific mapper, and its reverse lookups throw NotfoundException for ids it
        /// does not know.
        /// </summary>
        private readonly FileidMapper fileid;
        private readonly IMountIconService iconService;
        private readonly MetadataService metadata;
        private readonly FilesystemOperations operations;
        private readonly SyncOption options;
        private readonly FilesystemSessionPool pool;
        private readonly ReloadService reload;
        private readonly FileHistory history;
        private readonly MountResolver resolver;
        private readonly RevealService reveal;
        private readonly SetStateDelayedSubmitter state;
        private readonly ICloudFilesDirectoryFinder syncRootFinder;
        private readonly CacheTruncateDelayedSubmitter truncate;
        private readonly UpdatePlaceholderDelayedSubmitter update;
        private readonly VolumeService volume;
        private readonly WorkingSet workingset;
        /// <summary>
        /// The same instance is passed into the raw and the CloudFiles operations. It is started in
        /// mount and stopped in unmount.
        /// </summary>
        private readonly FilesystemOperationsReachability reachability;

        /// <summary>
        /// Forwards to the event handler. unmount calls Stop on it when it is set.
        /// </summary>
        public IFileSystemEventLog? EventLog
        {
            get { return eventHandler.EventLog; }
            set { eventHandler.EventLog = value; }
        }

        /// <summary>
        /// Build order matters because later objects take earlier ones as arguments. The raw
        /// operations come first, then the mount resolver, sync root, alias resolver, working set,
        /// file-id mapper and metadata proxy, and only then the submitters and decorated callbacks.
        /// directorylock and preferences are usable here because field initializers run before the
        /// constructor body.
        /// </summary>
        public CloudFilesFilesystem(Controller controller, Host bookmark,
            FilesystemSessionPool pool, BackgroundStatusListener listener,
            IMountIconService iconService, ConnectCallback connect, ICloudFilesDirectoryFinder syncRootFinder) : base()
        {
            this.bookmark = bookmark;
            this.iconService = iconService;
            this.pool = pool;
            this.syncRootFinder = syncRootFinder;
            volume = new CloudFilesVolumeService(syncRootFinder);
            history = FileHistoryFactory.get(SyncQueue.directory(bookmark));
            // Base metadata store with writes buffered by the write-behind wrapper. The working
            // set, the file-id mapper and the cache callbacks share this undecorated store, while
            // other code uses the proxy built below.
            var @base = new WriteBehindMetadataService(new DefaultMetadataService(new CloudFilesMetadataStorage(bookmark)));
            reload = new ExplorerReloadService();
            reachability = new FilesystemOperationsReachability(bookmark, this);
            // The raw operations get a no-op file-id mapper and disabled directory generations and
            // badges. File-id mapping is added on top by the mappers built after it, not inside
            // the raw layer.
            var @raw = FilesystemOperationsFactory.getDefault(controller, bookmark,
            ConnectMode.integrated,
            new NullFileidMapper(),
            new DisabledFilesystemDirectoryGenerations(),
            new DisabledFileBadgeService(),
            reload,
            connect,
            pool,
            directorylock,
            reachability
            );
            resolver = new FilesystemMountResolver(@raw);
            // Sync-root folder for this bookmark. cf is bound to its absolute path, with this
            // instance as the handler that receives platform callbacks.
            var local = syncRootFinder.find(bookmark);
            cf = new CloudFiles(local.getAbsolute(), this);
            alias = new MountResolverAliasResolver(resolver, LocalAliasResolverFactory.get(local));
            workingset = new ContentsWorkingSet(@base);
            // Wraps the CloudFiles mapper with the working set, so ids already in the working set
            // resolve without going through the mapper.
            fileid = new WorkingSetFileidMapper(
                new CloudFilesFileidMapper(bookmark, resolver, alias, @raw, @base),
                workingset);
            // Metadata view used by submitters, operations and change handlers. It pairs the base
            // store with the file-id mapper.
            metadata = new ProxyFileidMapperMetadataService(@base, fileid);
            update = new UpdatePlaceholderDelayedSubmitter(cf, @raw, metadata, fileid, alias);
            // Undecorated callbacks, visible only in the constructor. The delete and truncate
            // submitters receive this instance directly, while the field below receives the
            // decorated chain.
            var callbacks = new CloudFilesCacheCallbacks(this, bookmark,
            cf,
            resolver,
            @base,
            fileid,
            iconService,
            workingset,
            syncRootFinder,
            update,
            alias);
            delete = new CacheDeleteDelayedSubmitter(callbacks, @raw, metadata, fileid, alias);
            truncate = new CacheTruncateDelayedSubmitter(callbacks, @raw, metadata, fileid, alias);
            // Decoration order from the outside in: logging, then file history, then retry around
            // the undecorated callbacks. The retry layer hands failed deletes and truncates to the
            // delete and truncate submitters.
            this.callbacks = new LoggingCacheCallbacks(
            new FileHistoryCacheCallbacks(
            new CloudFilesRetryCacheCallbacks(callbacks,
            delete,
            truncate),
            bookmark,
            history,
            metadata,
            resolver)
            );
            state = new SetStateDelayedSubmitter(cf, @raw, metadata, fileid, alias, reload);
            // Every caller uses this fail-fast wrapper. The CloudFiles operations inside it
            // receive the decorated callbacks, all four submitters and the shared directory lock.
            operations = new FailFastFilesystemOperations(
                    new CloudFilesFilesystemOperations(cf,
                        @raw,
                        resolver,
                        controller,
                        bookmark,
                        listener,
                        history,
                        fileid,
                        metadata,
                        directorylock,
                        this.callbacks,
                        state,
                        delete,
                        truncate,
                        update,
                        iconService,
                        alias,
                        reachability
                    )
            );
            options = new SelectiveSyncOption(operations, metadata);
            reveal = new CloudFilesRevealService(bookmark, preferences);
            cfresolver = new CloudFilesPathResolver(operations);
            exceptionHandler = new CloudFilesExceptionHandler(state);
            // Debounce window in milliseconds, read from the preference cfapi.debouncewindow.ms.
            eventQueue = new FileSystemEventQueue(cf.Path, preferences.getInteger("cfapi.debouncewindow.ms"));
            syncRootWatcher = new SyncRootWatcher(cf.Path);
            // The event handler consumes the watcher's Reader and feeds the event queue. It does
            // nothing until mount starts it.
            eventHandler = new FileSystemWatcherEventHandler(eventQueue, syncRootWatcher.Reader);
            eventHandler.Reset += EventHandler_Reset;
            // Names the change-processor thread after the bookmark UUID so that threads of several
            // mounts can be told apart.
            changeProcessor.Name = "changes-" + bookmark.getUuid();
        }

        public FilesystemOperations getOperations()
        {
            return operations;
        }

        /// <summary>
        /// Returns the interface's default result, not the callbacks field built in the
        /// constructor.
        /// </summary>
        public CacheCallbacks getCacheCallbacks()
        {
            return Filesystem.__DefaultMethods.getCacheCallbacks(this);
        }

        public ReloadService getReloadService()
        {
            return reload;
        }

        public VolumeService getVolumeService()
        {
            return volume;
        }

        public RevealService getRevealService()
        {
            return reveal;
        }

        public Reachability getReachabilityService()
        {
            return reachability;
        }

        public java.util.concurrent.Future pause(Filesystem.Pause cause)
        {
            return Filesystem.__DefaultMethods.pause(this, cause);
        }

        public java.util.concurrent.Future resume(Filesystem.Resume cause)
        {
            return Filesystem.__DefaultMethods.resume(this, cause);
        }

        /// <summary>
        /// Sets up the group folder icon and returns this instance so calls can be chained.
        /// </summary>
        Filesystem Filesystem.setup()
        {
            InitGroupFolder();
            return this;
        }

        /// <summary>
        /// Plain concatenation: a VolumeDosName of "C:" and a NormalizedPath of "\Sync\a.txt" give
        /// "C:\Sync\a.txt".
        /// </summary>
        public string ToLocalAbsolute(CfWrapper.Callbacks.CallbackInfo cbInfo)
        {
            return cbInfo.VolumeDosName + cbInfo.NormalizedPath;
        }

        public Local ToLocal(CfWrapper.Callbacks.CallbackInfo cbInfo)
        {
            return LocalFactory.get(ToLocalAbsolute(cbInfo));
        }
        /// <summary>
        /// Converts the platform file id to a bookmark string and reverse-maps it to the remote
        /// path. It throws for ids the mapper does not know, and the callers call it outside their
        /// own try blocks, so such failures reach the interface wrappers.
        /// </summary>
        public Path ToRemote(CfWrapper.Callbacks.CallbackInfo cbInfo)
        {
            return fileid.reverse(NTFSLocalAliasResolver.ToBookmark(cbInfo.FileId));
        }

        /// <summary>
        /// unsafe because the icon path string is pinned and passed to the shell as a raw pointer.
        /// </summary>
        private unsafe void InitGroupFolder()
        {
            // Called without a bookmark, unlike the per-bookmark lookup in the constructor. The
            // folder is created first if it is missing, so the shell call has a target.
            var syncRoot = syncRootFinder.find();

            if (!syncRoot.exists())
            {
                syncRoot.mkdir();
            }

            var iconPath = iconService.CopyIconProperty("nativity.contextmenu.icon.default.path");

            // The pointer is valid only inside this fixed block, so the native call that reads
            // pszIconFile must stay within it.
            fixed (char* iconPathBytes = iconPath)
            {
                var settings = new global::Windows.Win32.UI.Shell.SHFOLDERCUSTOMSETTINGS
                {
                    // The shell API requires dwSize to hold the structure size. cchIconFile is the
                    // length in UTF-16 characters.
                    dwSize = (uint)Marshal.SizeOf<global::Windows.Win32.UI.Shell.SHFOLDERCUSTOMSETTINGS>(),
                    dwMask = FolderCustomSettingsMaskIconFile,
                    pszIconFile = (global::Windows.Win32.Foundation.PWSTR)iconPathBytes,
                    cchIconFile = (uint)iconPath.Length
                };
                var result = global::Windows.Win32.PInvoke.SHGetSetFolderCustomSettings(ref settings, syncRoot.getAbsolute(), FolderCustomSettingsForceWrite);
                // A failure does not stop setup. The warning is written only when debug logging is
                // enabled.
                if (result.Failed)
                {
                    if (Log.isDebugEnabled())
                    {
                        Log.warn($"Failure setting cloud files group folder (\"{syncRoot.getAbsolute()}\") icon (\"{iconPath}\")", Marshal.GetExceptionForHR(result.Value));
                    }
                }
            }
        }

        /// <summary>
        /// outOfSyncRecursive is assigned in mount, so Flush depends on mount having run. The four
        /// delayed submitters are flushed after the indexer.
        /// </summary>
        public void Flush()
        {
            outOfSyncRecursive.flush();
            delete.flush();
            truncate.flush();
            state.flush();
            update.flush();
        }

        public void CancelFetchData(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.Parameters.CancelFetchData parameter)
        {
            Log.debug("CancelFetchData for {} (Offset: {}, Length: {}, Flags {})", ToLocalAbsolute(info), parameter.FileOffset, parameter.Length, parameter.Flags);
        }

        /// <summary>
        /// Every dehydration is acknowledged with success and nothing else happens here. Cache
        /// bookkeeping for unpinned files runs through DehydratePlaceholder when the change is
        /// processed.
        /// </summary>
        public void Dehydrate(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.DehydrationReason reason, CfWrapper.Callbacks.DehydrateFlags flags)
        {
            Log.debug("Dehydrate {} (Reason: {}, Flags: {})", ToLocalAbsolute(info), reason, flags);
            cf.AcknowledgeDehydrate(info, (uint)NTSTATUS.STATUS_SUCCESS);
        }

        public void DehydrateCompletion(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.DehydrationReason reason, CfWrapper.Callbacks.DehydrateCompletionFlags flags)
        {
            Log.debug("Dehydrated {} (Reason: {}, Flags: {})", ToLocalAbsolute(info), reason, flags);
        }

        /// <summary>
        /// Every delete is acknowledged with success and the local delete proceeds. The remote
        /// delete happens later, when the watcher event reaches Change_Deleted.
        /// </summary>
        public void Delete(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.DeleteFlags flags)
        {
            Log.debug("Delete {} (Flags: {})", ToLocalAbsolute(info), flags);
            cf.AcknowledgeDelete(info, (uint)NTSTATUS.STATUS_SUCCESS);
        }

        public void DeleteCompletion(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.DeleteCompletionFlags flags)
        {
            Log.debug("DeleteCompletion for {}", ToLocal(info));
        }

        /// <summary>
        /// Serves one hydration request. A producer task reads remote bytes from RequiredFileOffset
        /// into a pipe. This thread takes whole buffers out of the pipe and passes them to
        /// cf.TransferData at increasing offsets until RequiredLength bytes are sent. A length
        /// mismatch triggers a forced attribute refresh, and a successful transfer that leaves the
        /// file fully hydrated clears its placeholder metadata key.
        /// </summary>
        public void FetchData(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.Parameters.FetchData parameter, CfWrapper.TransferContext transfer)
        {
            var path = ToLocalAbsolute(info);
            var remote = ToRemote(info);
            Audit.info("fetchdata {} requiredfileoffset={}, requiredlength={}, optionalfileoffset={}, optionallength={}, process={} with id {}", remote, parameter.RequiredFileOffset, parameter.RequiredLength, parameter.OptionalFileOffset, parameter.OptionalLength, info.ProcessInfo.CommandLine, info.ProcessInfo.ProcessId);
            // Names matching the nocache patterns get their remote attributes checked first. A
            // true result means hydration was restarted or an error was already reported, so
            // nothing is transferred.
            if (nocache.contains(remote) && UpdateAttributes(info, transfer, remote))
            {
                return;
            }

            // Kept apart from the shrinking activeLength so that progress and the mismatch warning
            // report the total requested.
            var expectedLength = parameter.RequiredLength;
            try
            {
                // TryBeginTransfer returns null when shell progress cannot be started, so every
                // later progress call uses ?. and the transfer runs without progress.
                using (var shellItem = TryBeginTransfer(path, expectedLength))
                {
                    // Opened for read with the cached size. The finally block further down always
                    // closes it, including after the early return on a mismatch.
                    operations.open(remote, EnumSet.of(FilesystemCallbacks.Mode.read), java.lang.Long.valueOf(remote.attributes().getSize()), Application.notfound);
                    // Back-pressure: the producer pauses once 8 MiB is unread and resumes when
                    // that falls to 6 MiB, which bounds the memory held between the two sides.
                    var fetchDataPipe = new Pipe(new PipeOptions(pauseWriterThreshold: 8 * 1024 * 1024, resumeWriterThreshold: 6 * 1024 * 1024));

                    // LongRunning gives the blocking remote reads their own thread instead of a
                    // pool thread.
                    Task.Factory.StartNew(() =>
                    {
                        using var write = fetchDataPipe.Writer.AsStream();
                        // Rent can return an array longer than TransferBufferSize. The loop reads
                        // bytes.Length, so chunks are as large as the array actually rented.
                        byte[] bytes = ArrayPool<byte>.Shared.Rent(TransferBufferSize);
                        Exception? writeException = null;
                        try
                        {
                            long readOffset = parameter.RequiredFileOffset;
                            int readLength = 0;
                            // Reads continue past RequiredLength to the end of the remote file. A
                            // zero result, or a read shorter than the buffer, is treated as the
                            // end.
                            while ((readLength = operations.read(remote, bytes, readOffset, bytes.Length)) > 0)
                            {
                                write.Write(bytes, 0, readLength);

                                readOffset += readLength;
                                if (readLength < bytes.Length)
                                {
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            writeException = ex;
                        }
                        finally
                        {
                            ArrayPool<byte>.Shared.Return(bytes);
                            // Completing the writer with the caught exception makes the reader's
                            // next ReadAtLeastAsync throw it. A producer failure therefore reaches
                            // the catch below and is reported to the platform as a failed
                            // transfer.
                            fetchDataPipe.Writer.Complete(writeException);
                        }
                    }, TaskCreationOptions.LongRunning);

                    try
                    {
                        // transferOffset is the file offset of the next TransferData call,
                        // activeLength counts required bytes still unsent, and excess records
                        // bytes found beyond the requirement.
                        ReadResult readResult = default;
                        long transferOffset = parameter.RequiredFileOffset;
                        long activeLength = parameter.RequiredLength;
                        long transferred = 0;
                        long excess = 0;

                        Exception? readException = null;
                        try
                        {
                            while (activeLength > 0 && !readResult.IsCompleted)
                            {
                                // Blocks until at least 4096 bytes are buffered or the writer has
                                // completed, so the last chunk of a file may be smaller.
                                readResult = at(fetchDataPipe.Reader.ReadAtLeastAsync(4096));
                                if (readResult.IsCanceled)
                                {
                                    Log.error($"Pipe reader canceled for {remote} - {activeLength} bytes remaining");
                                    break;
                                }

                                // The writer has finished but holds less than is still required,
                                // meaning the remote file is shorter than the cached size. The
                                // buffered remainder is not sent, and activeLength stays above
                                // zero for the mismatch check below.
                                if (readResult.IsCompleted && readResult.Buffer.Length < activeLength)
                                {
                                    break;
                                }

                                // The pipe holds more than is still required, which is taken as
                                // the remote file being longer than the cached size. For example,
                                // with 10000 bytes required and 12288 buffered, excess becomes
                                // 2288 and nothing from this buffer is sent.
                                if (readResult.Buffer.Length > activeLength)
                                {
                                    excess = readResult.Buffer.Length - activeLength;
                                    break;
                                }

                                // When this is reached the buffer holds no more than activeLength,
                                // so the whole buffer becomes one transfer chunk.
                                if (readResult.Buffer.Length != 0)
                                {
                                    var slicedBuffer = readResult.Buffer;
                                    var chunkSize = slicedBuffer.Length;

                                    // TransferData requires 4KiB transfer units unless at the end of the file
                                    if (chunkSize > activeLength)
                                    {
                                        chunkSize -= (chunkSize % 4096);
                                    }
                                    slicedBuffer = slicedBuffer.Slice(0, chunkSize);

                                    // A rented array may be longer than chunkSize. AsBuffer limits
                                    // the buffer handed to TransferData to chunkSize bytes.
                                    byte[] transferBuffer = ArrayPool<byte>.Shared.Rent((int)chunkSize);
                                    try
                                    {
                                        slicedBuffer.CopyTo(transferBuffer);
                                        // The bytes are copied out before AdvanceTo because the
                                        // pipe may reuse that memory afterwards. Marking the
                                        // buffer consumed also lets a paused producer resume.
                                        fetchDataPipe.Reader.AdvanceTo(slicedBuffer.End, readResult.Buffer.End);
                                        transferred += chunkSize;
                                        activeLength -= chunkSize;
                                        shellItem?.TransferProgress(expectedLength, transferred);

                                        // Example with RequiredFileOffset 0 and RequiredLength
                                        // 10000 in chunks of 8192 and 1808: transfers go out at
                                        // offset 0 and then at offset 8192, and activeLength ends
                                        // at 0.
                                        cf.TransferData(transfer, transferOffset, chunkSize, transferBuffer.AsBuffer(0, (int)chunkSize, transferBuffer.Length));
                                        transferOffset += chunkSize;
                                    }
                                    finally
                                    {
                                        ArrayPool<byte>.Shared.Return(transferBuffer);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            readException = ex;
                            throw;
                        }
                        finally
                        {
                            // Completing the reader tells the writer side that no more data will
                            // be read, passing on the failure if there was one.
                            fetchDataPipe.Reader.Complete(readException);
                        }

                        // A shortfall or surplus forces an attribute refresh, which uses the
                        // remote size. If that answers the request the method returns; otherwise
                        // it falls through to the placeholder-state check.
                        if (activeLength > 0 | excess > 0)
                        {
                            Log.warn("Remote length of {} differs from cached size {}", remote, expectedLength);

                            if (UpdateAttributes(info, transfer, remote, force: true))
                            {
                                return;
                            }
                        }
                    }
                    finally
                    {
                        // Runs on every path out of the inner block, ending shell progress and
                        // closing the read handle opened above.
                        shellItem?.TransferCompleted();
                        operations.close(remote, FilesystemCallbacks.Mode.read, Application.notfound, false);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.warn("Failure {} when fetching data for {}", ex, remote);
                cf.TransferData(transfer, (uint)CloudFilesExceptionHandler.ToStatus(ex, "FetchData"));
                return;
            }

            // Reached only after a transfer without an exception.
            PlaceholderState placeholderState = default;
            var unableToGetState = CloudFiles.GetPlaceholderState(path, ref placeholderState);
            if (unableToGetState != null)
            {
                Log.warn("Failure retrieving placeholder state for " + path, unableToGetState);
                return;
            }

            // Fully hydrated placeholder
            if ((placeholderState & (PlaceholderState.Placeholder | PlaceholderState.Partial | PlaceholderState.PartiallyOnDisk)) == PlaceholderState.Placeholder)
            {
                metadata.delete(remote, MetadataStorage.Key.placeholder);
            }
        }

        /// <summary>
        /// The write-capability preflight decides whether the file is opened for write. A size of
        /// -1 is passed in place of a known length. Failures after ToRemote are only logged.
        /// </summary>
        public void FileOpenCompletion(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.OpenCompletionFlags flags)
        {
            Log.debug("FileOpenCompletion {} (Flags: {})", info.NormalizedPath, flags);
            Path file = ToRemote(info);
            try
            {
                if (((java.lang.Number)FilesystemPreflight.preflight(file, new FilesystemPreflight.WriteCapability(operations),
                            1)).intValue() != 0)
                {
                    operations.open(file, EnumSet.of(FilesystemCallbacks.Mode.write), java.lang.Long.valueOf(-1L), Application.notfound);
                }

            }
            catch (Exception ex)
            {
                Log.warn("Failure opening {}", file, ex);
            }
        }

        /// <summary>
        /// Pairs with FileOpenCompletion: the same preflight decides whether a write close is
        /// issued. A close on a file being deleted is skipped, since there is nothing left to
        /// write.
        /// </summary>
        public void FileCloseCompletion(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.CloseCompletionFlags flags)
        {
            Log.debug("FileCloseCompletion for {} (Flags: {})", info.NormalizedPath, flags);
            if (flags.HasFlag(CfWrapper.Callbacks.CloseCompletionFlags.Deleted)) { return; };
            Path file = ToRemote(info);
            try
            {
                if (((java.lang.Number)FilesystemPreflight.preflight(file, new FilesystemPreflight.WriteCapability(operations),
                                1)).intValue() != 0)
                {
                    operations.close(file, FilesystemCallbacks.Mode.write, Application.notfound);
                }
            }
            catch (Exception ex)
            {
                Log.warn("Failure closing {}", file, ex);
            }
        }

        /// <summary>
        /// Every rename is acknowledged with success. The remote rename follows later through
        /// Change_Moved when the watcher reports the move.
        /// </summary>
        public void Rename(CfWrapper.Callbacks.CallbackInfo info, string targetPath, CfWrapper.Callbacks.RenameFlags flags)
        {
            Log.debug("Rename {} to {} with flags {}", ToLocalAbsolute(info), targetPath, flags);
            cf.AcknowledgeRename(info, (uint)NTSTATUS.STATUS_SUCCESS);
        }

        public void RenameCompletion(CfWrapper.Callbacks.CallbackInfo info, string sourcePath, CfWrapper.Callbacks.RenameCompletionFlags flags)
        {
        }

        /// <summary>
        /// Only logs. This method sends no acknowledgement; the interface wrapper sends a failure
        /// acknowledgement if an exception escapes.
        /// </summary>
        public void ValidateData(CfWrapper.Callbacks.CallbackInfo info, long offset, long length, CfWrapper.Callbacks.ValidateDataFlags flags)
        {
            Log.debug("ValidateData for {} with offset {}, length {} and flags {}", ToLocalAbsolute(info), offset, length, flags);
        }

        /// <summary>
        /// Fills a directory placeholder on demand by listing the remote folder. Processes whose
        /// image file name matches the app blacklist are refused with access denied. A
        /// BackgroundException is answered with a mapped status; any other exception escapes to the
        /// interface wrapper.
        /// </summary>
        public void FetchPlaceholders(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.Parameters.FetchPlaceholders parameter, CfWrapper.CreatePlaceholdersContext context)
        {
            Audit.info("fetchplaceholders {}, process={} with id {}", info.NormalizedPath, info.ProcessInfo.CommandLine, info.ProcessInfo.ProcessId);

            var appFileName = System.IO.Path.GetFileName(info.ProcessInfo.ImagePath);
            if (apps.contains(appFileName))
            {
                Log.info("Skip fetchplaceholders for blacklisted app {}", appFileName);
                context.Error((uint)NTSTATUS.STATUS_CLOUD_FILE_ACCESS_DENIED);
                return;
            }

            var remote = ToRemote(info);
            try
            {
                // The sync listener is wrapped in a locking listener that is given the shared
                // directorylock and the remote folder. Failing cache callbacks go through the
                // fail-fast wrapper bound to the sync queue.
                FilesystemListProgressListener listener = new LockingFilesystemListProgressListener(new SyncListProgressListener(operations.getHost(), remote,
                    options,
                    metadata,
                    new DequeFilesystemListProgressListener(operations.getHost()),
                    new DefaultQueueReadSubmitter(operations.getSyncOperations()),
                    IndexerCallback.disabled,
                    new FailFastCacheCallbacks(callbacks, metadata, operations.getQueue()),
                    operations,
                    DirectoryIndexer.Action.background,
                    new PlaceholderStatusService(metadata),
                    (ComparisonService)operations.getFeature((java.lang.Class)typeof(ComparisonService))),
            remote, directorylock);
                // Blocks until the listing completes, so context.Execute below runs only after a
                // successful listing.
                operations.list(remote, listener).@await();
            }
            catch (BackgroundException ex)
            {
                Log.error("Error while fetching placeholders for " + info.NormalizedPath, ex);
                context.Error((uint)CloudFilesExceptionHandler.ToStatus(ex, "FetchPlaceholders"));
                return;
            }

            context.Execute();
        }

        public void CancelFetchPlaceholders(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.CancelFlags flags)
        {
            Log.error("FetchPlaceholders cancelled with flags {}", flags);
        }

        /// <summary>
        /// Compare timestamp of file with remote modification date
        /// </summary>
        /// <param name="info"></param>
        /// <param name="transfer"></param>
        /// <param name="path"></param>
        private bool UpdateAttributes(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.TransferContext transfer, Path path, bool force = false)
        {
            Log.debug("Determine if cached file attributes for {} have expired", path);
            // Ordinals 0 and 6 of the expiry state, or force, trigger a fresh remote lookup. Any
            // other state keeps the cached attributes and returns false.
            if (force || new CacheExpiryStatusService(MetadataStorage.Key.timestamp, metadata)
                        .withExpiry(preferences.getLong("fs.getattr.cache.expiry.ms")).getStatus(path).getState().ordinal() is 0 or 6)
            {
                Log.info("Read latest remote attributes for {}", path);
                try
                {
                    // Remote attributes are fetched synchronously through the session pool, using
                    // the filesystem cache.
                    var attributes = (PathAttributes)pool.@await(new AttributesWorker(getCache(), path));
                    var comparison = new MetadataConflictResolutionStrategy((ComparisonService)operations.getFeature((java.lang.Class)typeof(ComparisonService)), this.metadata).resolve(AbstractPath.Type.@file, path, attributes);
                    Log.debug("Attributes comparison status for {} is {}", path, comparison.ToString());
                    // For comparison ordinals 0, 3 and 4, or with force (the data fetched did not
                    // match the cached size), the cache takes the remote attributes. Hydration then
                    // restarts with the remote size, and true tells the caller the request is
                    // already answered. Any other outcome only renews the timestamp.
                    switch (force ? 0 : comparison.ordinal())
                    {
                        case 0:
                        case 3:
                        case 4:
                            Log.debug("Update attributes in cache for {} for with {}", path, attributes);
                            callbacks.setattr(path, attributes, false);
                            metadata.write(path, MetadataStorage.Key.timestamp, MetadataStorage.Key.timestamp.toDictionary());
                            cf.RestartHydration(info, CfWrapper.Operations.RestartHydrationFlags.NONE, attributes.getSize());
                            return true;
                        default:
                            metadata.write(path, MetadataStorage.Key.timestamp, MetadataStorage.Key.timestamp.toDictionary());
                            break;
                    }
                }
                catch (BackgroundException ex)
                {
                    // Do not fail if we know we lost network connection
                    if (diagnostics.determine(ex).ordinal() == 0)
                    {
                        Log.warn("Ignore network failure");
                    }
                    else
                    {
                        Log.warn("Failure {} reading latest remote attributes when fetching data for {}", ex, path);
                        cf.TransferData(transfer, (uint)CloudFilesExceptionHandler.ToStatus(ex, "UpdateAttributes"));
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Hands ownership to the caller only on success. handle is set to null before returning,
        /// so the finally block disposes the item only if BeginTransfer threw. Any failure returns
        /// null and the transfer runs without shell progress.
        /// </summary>
        private ShellItem? TryBeginTransfer(string path, long total)
        {
            ShellItem? handle = null;
            try
            {
                var item = new ShellItem(path);
                handle = item;
                item.BeginTransfer(total);

                var copy = handle;
                handle = null;
                return copy;
            }
            catch
            {
                return null;
            }
            finally
            {
                handle?.Dispose();
            }

        }

        /// <summary>
        /// Each wrapper below follows the same pattern: call the public handler, and if it throws,
        /// log the parameters and callback info through LogUncaught. Callbacks that expect a reply
        /// (Dehydrate, Delete, FetchData, Rename, ValidateData, FetchPlaceholders) also get a
        /// failure acknowledgement, so the platform request does not go unanswered.
        /// </summary>
        void ICloudFilesHandler.CancelFetchData(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.Parameters.CancelFetchData parameter)
        {
            try
            {
                CancelFetchData(info, parameter);
            }
            catch (Exception e)
            {
                // The formatter is a static local function, so it captures nothing, and it runs
                // only on the failure path.
                static void AppendParameter(CfWrapper.Callbacks.Parameters.CancelFetchData v, StringBuilder builder)
                {
                            builder.Append("CancelFetchData { ");
                            builder.AppendFormat("FileOffset = {0}", v.FileOffset);
                            builder.AppendFormat(", Length = {0}", v.Length);
                            builder.AppendFormat(", Flags = {0}", v.Flags);
                            builder.Append(" }");
                }
                LogUncaught(parameter, e, info, AppendParameter);
            }
        }

        void ICloudFilesHandler.Dehydrate(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.DehydrationReason reason, CfWrapper.Callbacks.DehydrateFlags flags)
        {
            try
            {
                Dehydrate(info, reason, flags);
            }
            catch (Exception e)
            {
                static void FormatParameters((CfWrapper.Callbacks.DehydrationReason, CfWrapper.Callbacks.DehydrateFlags) v, StringBuilder builder)
                {
                    builder.AppendFormat("Reason = {0}", v.Item1);
                    builder.AppendFormat(", Flags = {0}", v.Item2);
                }
                LogUncaught((reason, flags), e, info, FormatParameters);
                // Answers the dehydration with STATUS_CLOUD_FILE_UNSUCCESSFUL in place of the
                // success that Dehydrate would have sent.
                AckFail(info, cf.AcknowledgeDehydrate);
            }
        }

        void ICloudFilesHandler.DehydrateCompletion(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.DehydrationReason reason, CfWrapper.Callbacks.DehydrateCompletionFlags flags)
        {
            try
            {
                DehydrateCompletion(info, reason, flags);
            }
            catch (Exception e)
            {
                static void FormatParameters((CfWrapper.Callbacks.DehydrationReason, CfWrapper.Callbacks.DehydrateCompletionFlags) v, StringBuilder builder)
                {
                    builder.AppendFormat("Reason = {0}", v.Item1);
                    builder.AppendFormat(", Flags = {0}", v.Item2);
                }
                LogUncaught((reason, flags), e, info, FormatParameters);
            }
        }

        void ICloudFilesHandler.Delete(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.DeleteFlags flags)
        {
            try
            {
                Delete(info, flags);
            }
            catch (Exception e)
            {
                static void AppendParameter(CfWrapper.Callbacks.DeleteFlags v, StringBuilder builder)
                {
                    builder.AppendFormat("Flags = {0}", v);
                }
                LogUncaught(flags, e, info, AppendParameter);
                AckFail(info, cf.AcknowledgeDelete);
            }
        }

        void ICloudFilesHandler.DeleteCompletion(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.DeleteCompletionFlags flags)
        {
            try
            {
                DeleteCompletion(info, flags);
            }
            catch (Exception e)
            {
                static void AppendParameter(CfWrapper.Callbacks.DeleteCompletionFlags v, StringBuilder builder)
                {
                    builder.AppendFormat("Flags = {0}", v);
                }
                LogUncaught(flags, e, info, AppendParameter);
            }
        }

        /// <summary>
        /// Failures inside FetchData's own try are already reported there. This catch handles what
        /// escapes it, such as an unknown file id in ToRemote or a failure in the placeholder-state
        /// step, by failing the transfer.
        /// </summary>
        void ICloudFilesHandler.FetchData(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.Parameters.FetchData parameter, CfWrapper.TransferContext transfer)
        {
            try
            {
                FetchData(info, parameter, transfer);
            }
            catch (Exception e)
            {
                static void FormatParameters((CfWrapper.Callbacks.Parameters.FetchData FetchData, CfWrapper.TransferContext TransferContext) v, StringBuilder builder)
                {
                    builder.AppendFormat("Parameter = {0}", v.FetchData);
                    builder.Append(", Transfer = { ");
                    builder.AppendFormat("ConnectionKey = {0}", v.TransferContext.ConnectionKey);
                    builder.AppendFormat(", TransferKey = {0}", v.TransferContext.TransferKey);
                    builder.Append(" }");
                }
                LogUncaught((parameter, transfer), e, info, FormatParameters);
                AckFail(transfer, cf.TransferData);
            }
        }

        void ICloudFilesHandler.FileOpenCompletion(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.OpenCompletionFlags flags)
        {
            try
            {
                FileOpenCompletion(info, flags);
            }
            catch (Exception e)
            {
                static void AppendParameter(CfWrapper.Callbacks.OpenCompletionFlags v, StringBuilder builder)
                {
                    builder.AppendFormat("Flags = {0}", v);
                }
                LogUncaught(flags, e, info, AppendParameter);
            }
        }

        void ICloudFilesHandler.FileCloseCompletion(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.CloseCompletionFlags flags)
        {
            try
            {
                FileCloseCompletion(info, flags);
            }
            catch (Exception e)
            {
                static void AppendParameter(CfWrapper.Callbacks.CloseCompletionFlags v, StringBuilder builder)
                {
                    builder.AppendFormat("Flags = {0}", v);
                }
                LogUncaught(flags, e, info, AppendParameter);
            }
        }

        void ICloudFilesHandler.Rename(CfWrapper.Callbacks.CallbackInfo info, string targetpath, CfWrapper.Callbacks.RenameFlags flags)
        {
            try
            {
                Rename(info, targetpath, flags);
            }
            catch (Exception e)
            {
                static void AppendParameter((string TargetPath, CfWrapper.Callbacks.RenameFlags Flags) v, StringBuilder builder)
                {
                    builder.AppendFormat("TargetPath = {0}", v.TargetPath);
                    builder.AppendFormat(", Flags = {0}", v.Flags);
                }
                LogUncaught((targetpath, flags), e, info, AppendParameter);
                AckFail(info, cf.AcknowledgeRename);
            }
        }

        void ICloudFilesHandler.RenameCompletion(CfWrapper.Callbacks.CallbackInfo info, string sourcePath, CfWrapper.Callbacks.RenameCompletionFlags flags)
        {
            try
            {
                RenameCompletion(info, sourcePath, flags);
            }
            catch (Exception e)
            {
                static void AppendParameter((string SourcePath, CfWrapper.Callbacks.RenameCompletionFlags Flags) v, StringBuilder builder)
                {
                    builder.AppendFormat("SourcePath = {0}", v.SourcePath);
                    builder.AppendFormat(", Flags = {0}", v.Flags);
                }
                LogUncaught((sourcePath, flags), e, info, AppendParameter);
            }
        }

        void ICloudFilesHandler.ValidateData(CfWrapper.Callbacks.CallbackInfo info, long offset, long length, CfWrapper.Callbacks.ValidateDataFlags flags)
        {
            try
            {
                ValidateData(info, offset, length, flags);
            }
            catch (Exception e)
            {
                static void AppendParameter((long Offset, long Length, CfWrapper.Callbacks.ValidateDataFlags Flags) v, StringBuilder builder)
                {
                    builder.AppendFormat("Offset = {0}", v.Offset);
                    builder.AppendFormat(", Length = {0}", v.Length);
                    builder.AppendFormat(", Flags = {0}", v.Flags);
                }
                LogUncaught((offset, length, flags), e, info, AppendParameter);
                // Adapts the four-argument ValidateData to the shape AckFail expects by capturing
                // offset and length from the enclosing call.
                void AckWithRange(CfWrapper.Callbacks.CallbackInfo info, uint status)
                {
                    cf.ValidateData(info, offset, length, status);
                }
                AckFail<CfWrapper.Callbacks.CallbackInfo>(info, AckWithRange);
            }
        }

        void IOnDemandCloudFilesHandler.CancelFetchPlaceholders(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.CancelFlags flags)
        {
            try
            {
                CancelFetchPlaceholders(info, flags);
            }
            catch (Exception e)
            {
                static void AppendParameter(CfWrapper.Callbacks.CancelFlags v, StringBuilder builder)
                {
                    builder.AppendFormat("Flags = {0}", v);
                }
                LogUncaught(flags, e, info, AppendParameter);
            }
        }

        void IOnDemandCloudFilesHandler.FetchPlaceholders(CfWrapper.Callbacks.CallbackInfo info, CfWrapper.Callbacks.Parameters.FetchPlaceholders parameter, CfWrapper.CreatePlaceholdersContext context)
        {
            try
            {
                FetchPlaceholders(info, parameter, context);
            }
            catch (Exception e)
            {
                static void AppendParameter(CfWrapper.Callbacks.Parameters.FetchPlaceholders v, StringBuilder builder)
                {
                    builder.Append("Parameter { ");
                    builder.AppendFormat("Pattern = {0}", v.Pattern);
                    builder.AppendFormat(", Flags = {0}", v.Flags);
                    builder.Append(" }");
                }
                LogUncaught(parameter, e, info, AppendParameter);
                // Errors from context.Error are swallowed because this already runs on the failure
                // path.
                try
                {
                    context.Error((uint)NTSTATUS.STATUS_CLOUD_FILE_UNSUCCESSFUL);
                }
#pragma warning disable CA1031 // Do not catch general exception types
                catch { }
#pragma warning restore CA1031
            }
        }

        /// <summary>
        /// Sends STATUS_CLOUD_FILE_UNSUCCESSFUL through the given acknowledge method and swallows
        /// anything it throws, since a throw here would escape the wrapper that is handling the
        /// original failure.
        /// </summary>
        private static void AckFail<T>(T context, Action<T, uint> method)
        {
#pragma warning disable CA1031 // Do not catch general exception types
            try
            {
                method(context, (uint)NTSTATUS.STATUS_CLOUD_FILE_UNSUCCESSFUL);
            }
            catch { }
#pragma warning restore CA1031
        }

        /// <summary>
        /// Appends the request key, transfer key, file id, file size and normalized path inside
        /// braces. It uses the given builder when one is passed, otherwise a new one, and returns
        /// the builder so LogUncaught can continue on it.
        /// </summary>
        private static StringBuilder DumpCallbackInfo(CfWrapper.Callbacks.CallbackInfo callbackInfo, StringBuilder? stringBuilder = null)
        {
            if (stringBuilder == null)
            {
                stringBuilder = new StringBuilder();
            }

            stringBuilder.Append("CallbackInfo { ");
            stringBuilder.Append(", RequestKey = ");
            stringBuilder.Append(callbackInfo.RequestKey);
            stringBuilder.Append(", TransferKey = ");
            stringBuilder.Append(callbackInfo.TransferKey);
            stringBuilder.Append(", FileId = ");
            stringBuilder.Append(callbackInfo.FileId);
            stringBuilder.Append(", FileSize = ");
            stringBuilder.Append(callbackInfo.FileSize);
            stringBuilder.Append(", NormalizedPath = ");
            stringBuilder.Append(callbackInfo.NormalizedPath);
            stringBuilder.Append(" }");

            return stringBuilder;
        }

        /// <summary>
        /// The message starts with the calling member's name, filled in by CallerMemberName, then
        /// the formatted parameters, then the callback info, and is logged once with the exception.
        /// The value is passed with in, so tuples of parameters are passed by readonly reference.
        /// </summary>
        private static void LogUncaught<T>(in T value, Exception e, CfWrapper.Callbacks.CallbackInfo callbackInfo, [NotNull, DisallowNull] Action<T, StringBuilder> format, StringBuilder? stringBuilder = null, [System.Runtime.CompilerServices.CallerMemberName] string? caller = null)
        {
            if (stringBuilder == null)
            {
                stringBuilder = new StringBuilder(caller);
                stringBuilder.Append(": ");
            }
            else
            {
                stringBuilder.Append(", ");
            }
            format(value, stringBuilder);
            var message = DumpCallbackInfo(callbackInfo, stringBuilder).ToString();
            Log.warn(message, e);
        }

        public CloudFiles Api
        {
            get { return cf; }
        }

        /// <summary>
        /// Mount Cloud Files at the given path.
        ///
        /// Create placeholders and register callbacks for file transfers.
        /// </summary>
        /// <param name="workdir">Remote folder mounted in syncroot</param>
        /// <returns></returns>
        public Local mount(Path workdir)
        {
            // Uses read-write mount options.
            return mount(workdir, Filesystem.Options.readwrite);
        }

        /// <summary>
        /// Mount remote folder in local syncroot
        /// </summary>
        /// <param name="workdir">Remote path to mount in syncroot</param>
        /// <param name="options">Mount options</param>
        /// <returns></returns>
        /// <exception cref="BackgroundException">Remote mount failure</exception>
        /// <exception cref="Exception">Local mount failure</exception>
        public Local mount(Path workdir, Filesystem.Options options)
        {
            try
            {
                var local = syncRootFinder.find(operations.getHost());

                operations.open(workdir, local);
                reachability.start();

                // Change queue persisted in the file "changes.tape" in the bookmark's sync queue
                // directory. Entries are serialized to JSON by FilesystemChangeSerializer.
                changes = new ConcurrentObjectQueue(LocalFactory.get(SyncQueue.directory(bookmark), "changes.tape"),
                    new FilesystemChangeSerializer(),
                    QueueCallbacks.DISABLED);

                // outOfSyncEvent handles single created directories in Change_Created.
                // outOfSyncRecursive wraps another syncer in a threaded, recursive indexer whose
                // pool size and priority come from preferences.
                outOfSyncEvent = new BlockingLocalCacheSyncer(cf, workingset, resolver, fileid, changes, false);
                outOfSyncRecursive =
                    new RecursiveLocalCacheIndexer(
                        new ThreadedLocalCacheIndexer(
                        new BlockingLocalCacheSyncer(cf, workingset, resolver, this.fileid, changes, true),
                    new BackgroundActionRegistry(), preferences.getInteger("fs.sync.outofsync.indexer.pool.size"),
                    ThreadPool.Priority.valueOf(preferences.getProperty("fs.sync.outofsync.indexer.pool.priority")),
                    "outofsync"));
                // Connects the debounced event queue to the persisted change queue. It starts
                // later, through StartChangeQueueWorker.
                changeQueueWorker = new(eventQueue, changes);

                bool lockTaken = false;
                try
                {
                    // A Mutex is owned by the thread that acquired it, so the release sits in this
                    // method's finally and happens only if WaitOne succeeded.
                    lockTaken = ApiMutex.WaitOne();
                    cf.Connect();
                }
                finally
                {
                    if (lockTaken) { ApiMutex.ReleaseMutex(); }
                }

                // The whole working directory is indexed for out-of-sync content at low priority
                // only when this preference is enabled.
                if (preferences.getBoolean("fs.sync.outofsync.indexer.enable"))
                {
                    Log.debug("Start out-of-sync indexer for workdir {}", workdir);
                    outOfSyncRecursive.index(workdir, LocalCacheQuotaStrategy.NO_OP, ThreadPool.Priority.low);
                }

                SetDisplayResources(local, bookmark, workdir);

                // Token of the instance-wide source that unmount cancels, shared by the event
                // handler, queue worker and watcher.
                var cancelToken = cancelTokenSource.Token;

                eventHandler.StartAsync(cancelToken);
                StartChangeQueueWorker();

                syncRootWatcher.StartAsync(cancelToken);
                // Passes this instance as the state for the static ProcessChanges. A Thread can
                // start only once, so an instance supports a single mount.
                changeProcessor.Start(this);

                return local;
            }
            catch (Exception e)
            {
                Log.error($"Failure while mounting syncroot {cf.Path}: {e.Message}", e);
                throw CloudFilesExceptionHandler.ToBackground(e, "mount");
            }
        }

        /// <summary>
        /// Teardown runs in order: the async services first (with a 2.5 second limit), then the
        /// change processor, the cancellation token, the event log and the indexer. After that it
        /// disconnects under the mutex, stops reachability and closes operations. Failures in
        /// disconnect and close are collected and logged together, so unmount does not rethrow
        /// them.
        /// </summary>
        public void unmount()
        {
            // Stop handshake with ProcessChanges. changeLock starts at 1 and the processor adds 1
            // while it runs, so Signal brings it to 1 and the processor's own Signal to 0. Closing
            // the queue ends the processor's loop. If the processor never started, the count
            // reaches 0 at once.
            void StopChangeProcessor()
            {
                changeLock.Signal();
                changes.close();
                bool stopped = changeLock.Wait(1000);
                if (!stopped)
                {
                    Log.warn("ChangeProcessor didn't respond to closing.");
                }
            }

            List<Exception> suppressedErrors = new List<Exception>();

            try
            {
                using var tokenSource = new CancellationTokenSource();
                var cancelToken = tokenSource.Token;

                // The three services are stopped together. If they have not finished within 2500
                // ms, the token passed to their StopAsync calls is cancelled.
                if (!Task.WaitAll(new[] { syncRootWatcher.StopAsync(cancelToken), eventHandler.StopAsync(cancelToken), changeQueueWorker.StopAsync(cancelToken) }, 2500))
                {
                    tokenSource.Cancel();
                }
            }
            catch (Exception e)
            {
                // Any failure while stopping them, including a faulted stop task surfacing from
                // WaitAll, is only logged and teardown continues.
                Log.warn("Failure while tearing down async service", e);
            }

            // Runs after the queue worker stops, so no new entries are added while the queue is
            // being closed.
            StopChangeProcessor();

            cancelTokenSource.Cancel();
            EventLog?.Stop();

            outOfSyncRecursive.shutdown();

            bool lockTaken = false;
            try
            {
                lockTaken = ApiMutex.WaitOne();
                cf.Disconnect();
            }
            catch (Exception ex)
            {
                suppressedErrors.Add(ex);
            }
            finally
            {
                if (lockTaken) { ApiMutex.ReleaseMutex(); }
            }

            reachability.stop();

            try
            {
                operations.close();
            }
            catch (Exception e)
            {
                suppressedErrors.Add(e);
            }

            if (suppressedErrors.Count > 0)
            {
                Log.warn("Failure unmounting", new AggregateException(suppressedErrors));
            }
        }

        /// <summary>
        /// Uses the mount-wide token, so a worker started this way stops when unmount cancels it.
        /// </summary>
        public void StartChangeQueueWorker() => changeQueueWorker.StartAsync(cancelTokenSource.Token);
        public void StopChangeQueueWorker()
        {
            // Waits with no time limit and with an empty cancellation token.
            Task.WaitAll(changeQueueWorker.StopAsync(default));
        }
        /// <summary>
        /// Makes path a placeholder marked in sync whose content begins with the UTF-16 byte order
        /// mark. A missing file is created as an empty placeholder; an existing file that is not a
        /// placeholder, or whose state cannot be read, is converted. Failures are returned as an
        /// exception and null means success.
        /// </summary>
        public static Exception? EnsureUnicode(CloudFiles cfApi, string path)
        {
            var filename = System.IO.Path.GetFileName(path);
            var directory = System.IO.Path.GetDirectoryName(path);

            if (!System.IO.Path.Exists(path))
            {
                // The placeholder identity is the UTF-8 bytes of the file name, with size 0 and
                // all four timestamps set to now.
                var results = default(IReadOnlyList<PlaceholderCreateResult>);
                using (var add = cfApi.CreatePlaceholders(directory))
                {
                    var time = System.DateTimeOffset.Now;
                    add.AddFile(new CreatePlaceholderInfo
                    {
                        FileName = filename,
                        Flags = PlaceholderCreateFlags.MarkInSync,
                        AccessTime = time,
                        ChangeTime = time,
                        CreationTime = time,
                        LastWriteTime = time
                    }, 0, CryptographicBuffer.ConvertStringToBinary(filename, BinaryStringEncoding.Utf8));

                    try
                    {
                        add.Execute();
                    }
                    catch (Exception e)
                    {
                        return e;
                    }
                    finally
                    {
                        // Results are read even when Execute throws, but in that case the
                        // exception is returned first.
                        results = add.Results;
                    }
                }

                // Only one file was added, so the first result is the only one.
                if (results[0].Error)
                {
                    return Marshal.GetExceptionForHR(results[0].Result);
                }
            }
            else
            {
                PlaceholderState placeholderState = default;
                if (CloudFiles.GetPlaceholderState(path, ref placeholderState) != null || !placeholderState.HasFlag(PlaceholderState.Placeholder))
                {
                    try
                    {
                        cfApi.ConvertToPlaceholder(path, CryptographicBuffer.ConvertStringToBinary(filename, BinaryStringEncoding.Utf8));
                    }
                    catch (Exception e)
                    {
                        return e;
                    }
                }
            }

            try
            {
                // UTF16 byte order marker
                using var openFile = new FileStream(path, System.IO.FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                ReadOnlySpan<byte> marker = UTF16Preamble;
                byte[] existingBuffer = new byte[marker.Length];
                // A file shorter than the marker, or one starting with other bytes, is truncated
                // to zero and given just the marker. For example, an empty file ends up exactly as
                // long as the marker, while a file that already starts with it is left unchanged.
                if (openFile.Read(existingBuffer, 0, existingBuffer.Length) != existingBuffer.Length || !marker.SequenceEqual(existingBuffer))
                {
                    openFile.SetLength(0);
                    openFile.Write(UTF16Preamble, 0, marker.Length);
                }
            }
            catch (Exception e)
            {
                return e;
            }
            return null;
        }

        /// <summary>
        /// Number of processed changes of this type since the last reset, as counted by
        /// ProcessChange.
        /// </summary>
        public long Stats(System.IO.WatcherChangeTypes type) => stats.Get(type);

        public void ResetStats() => stats.Reset();

        private delegate Task ReadChangesHandler(
            IReadOnlyList<FileSystemEventArgs> change,
            Func<global::Windows.Foundation.IAsyncAction> accept,
            CancellationToken cancelToken
        );

        /// <summary>
        /// Converts queue entries to and from UTF-8 JSON with the options of the generated
        /// FilesystemChangeContext. toStream disposes the .NET stream it wraps around the Java
        /// OutputStream after writing.
        /// </summary>
        private class FilesystemChangeSerializer : ObjectQueue.Converter
        {
            public object @from(byte[] buffer)
            {
                var reader = new System.Text.Json.Utf8JsonReader(buffer);
                var value = System.Text.Json.JsonSerializer.Deserialize<FilesystemChange>(ref reader, FilesystemChangeContext.Default.Options);
                return value!;
            }

            public void toStream(object change, java.io.OutputStream os)
            {
                using var value = os.ToStream();
                System.Text.Json.JsonSerializer.Serialize(value, change, FilesystemChangeContext.Default.Options);
            }
        }

        /// <summary>
        /// Waits synchronously on a ValueTask. When it has already completed successfully, the
        /// result is read directly. Otherwise it is turned into a Task once and blocked on, and
        /// GetResult rethrows the original exception rather than an AggregateException.
        /// </summary>
        internal static T at<T>(in ValueTask<T> task)
        {
            if (task.IsCompletedSuccessfully)
            {
                return task.Result;
            }
            return task.AsTask().GetAwaiter().GetResult();
        }

        private sealed class Handle<T> : IDisposable where T : IDisposable
        {
            private bool disposedValue;
            public T Value = default!;

            void IDisposable.Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            ~Handle()
            {
                Dispose(false);
            }

            public T Exchange(T value)
            {
                var previous = Value;
                Value = value;
                return previous;
            }

            private void Dispose(bool disposing)
            {
                if (!disposedValue)
                {
                    if (disposing)
                    {
                        Value?.Dispose();
                    }
                    Value = default!;
                    disposedValue = true;
                }
            }
        }

        /// <summary>
        /// Gets the Local mountpoint if mounted
        /// </summary>
        /// <returns>Local to mountpoint</returns>
        public Local getMountpoint()
        {
            return Filesystem.__DefaultMethods.getMountpoint(this);
        }

        /// <summary>
        /// Gets the pool for this mount point
        /// </summary>
        /// <returns>Pool to use for this mount point</returns>
        public FilesystemSessionPool getPool()
        {
            return Filesystem.__DefaultMethods.getPool(this);
        }

        /// <summary>
        /// Gets the the current state
        /// </summary>
        /// <returns>Current Mount Status</returns>
        public Filesystem.State getMountStatus()
        {
            return Filesystem.__DefaultMethods.getMountStatus(this);
        }

        /// <summary>
        /// Gets the Host for this mount point
        /// </summary>
        /// <returns>Host for this mounted bookmark</returns>
        public Host getHost()
        {
            return Filesystem.__DefaultMethods.getHost(this);
        }

        /// <summary>
        /// Gets the connect mode of the mounted bookmark
        /// </summary>
        /// <returns>Mode of mounted bookmark</returns>
        public ConnectMode getMode()
        {
            return Filesystem.__DefaultMethods.getMode(this);
        }

        /// <summary>
        /// Gets a requested feature interface if available
        /// </summary>
        /// <param name="type">A feature to get that is supported by the mounted bookmark</param>
        public object getFeature(java.lang.Class type)
        {
            return Filesystem.__DefaultMethods.getFeature(this, type);
        }

        /// <summary>
        /// Gets the generic filesystem cache
        /// </summary>
        /// <returns>Cache for virtual files</returns>
        public FilesystemCache getCache()
        {
            // UpdateAttributes passes this cache to the AttributesWorker that fetches remote
            // attributes.
            return Filesystem.__DefaultMethods.getCache(this);
        }

        /// <summary>
        /// Gets the local cache.
        /// </summary>
        /// <returns>Local cache</returns>
        public LocalCache getLocalCache()
        {
            return Filesystem.__DefaultMethods.getLocalCache(this);
        }

        /// <summary>
        /// Gets the directory indexer
        /// </summary>
        /// <returns>Directory indexer</returns>
        public DirectoryIndexer getIndexer()
        {
            return Filesystem.__DefaultMethods.getIndexer(this);
        }

        /// <summary>
        /// Gets the sync queue
        /// </summary>
        /// <returns>Queue to list and sync with</returns>
        public SyncQueue getQueue()
        {
            return Filesystem.__DefaultMethods.getQueue(this);
        }

        /// <summary>
        /// Gets the operations writing and reading to the local cache automatically
        /// </summary>
        /// <returns>Operations implementing sync</returns>
        public SyncOperations getSyncOperations()
        {
            return Filesystem.__DefaultMethods.getSyncOperations(this);
        }

        /// <summary>
        /// Gets vault registry for this bookmark
        /// </summary>
        /// <returns>Vault Registry</returns>
        public ch.cyberduck.core.vault.VaultRegistry getVaultRegistry()
        {
            return Filesystem.__DefaultMethods.getVaultRegistry(this);
        }

        /// <summary>
        /// Watches paths in virtual file system to start monitoring changes
        /// </summary>
        /// <param name="directory">Paths to monitor and receive events to listeners</param>
        /// <param name="enable">True to enable monitoring and false to disable</param>
        public void monitor(Path directory, bool enable)
        {
            Filesystem.__DefaultMethods.monitor(this, directory, enable);
        }

        /// <summary>
        /// History of files uploaded and downloaded to this mounted bookmark
        /// </summary>
        /// <returns>History container</returns>
        public FileHistory getHistory()
        {
            return Filesystem.__DefaultMethods.getHistory(this);
        }

        /// <summary>
        /// Metadata service.
        /// </summary>
        /// <returns>Metadata service instance</returns>
        public MetadataService getMetadataService()
        {
            return Filesystem.__DefaultMethods.getMetadataService(this);
        }

        /// <summary>
        /// Get generations of directories in this mounted bookmark
        /// </summary>
        /// <returns>Generation counter reference</returns>
        public FilesystemDirectoryGenerations getGenerations()
        {
            return Filesystem.__DefaultMethods.getGenerations(this);
        }

        /// <summary>
        /// Get status representative icon for a given path
        /// </summary>
        /// <param name="file">Path in virtual file system</param>
        /// <returns>Badge for the path</returns>
        public FileOverlayIconService.Badge getBadge(Path file)
        {
            return Filesystem.__DefaultMethods.getBadge(this, file);
        }

        /// <summary>
        /// Get status information about the file
        /// </summary>
        /// <param name="file">Path in virtual file system</param>
        /// <returns>State of file</returns>
        public FileStatusService.Status getStatus(Path file)
        {
            return Filesystem.__DefaultMethods.getStatus(this, file);
        }

        /// <summary>
        /// Get status information about the file
        /// </summary>
        /// <param name="file">Path in virtual file system</param>
        /// <param name="flags">Additional attributes</param>
        /// <returns>State of file</returns>
        public FileStatusService.Status getStatus(Path file, EnumSet flags)
        {
            return Filesystem.__DefaultMethods.getStatus(this, file, flags);
        }

        /// <summary>
        /// Get filename composer used when saving paths.
        /// </summary>
        /// <returns>Filename composer</returns>
        public PathFilenameComposer getComposer()
        {
            return Filesystem.__DefaultMethods.getComposer(this);
        }

        /// <summary>
        /// Get sync queue listener
        /// </summary>
        /// <returns>Sync queue listener</returns>
        public SyncQueue.Listener getListener()
        {
            return Filesystem.__DefaultMethods.getListener(this);
        }

        /// <summary>
        /// Thread-safe change counters keyed by change type.
        /// </summary>
        private class StorageTrackerStats
        {
            private readonly ConcurrentDictionary<WatcherChangeTypes, long> stats = new ConcurrentDictionary<WatcherChangeTypes, long>();

            public void Increment(WatcherChangeTypes type)
            {
                // The first increment stores 1 and each later one stores the previous value plus
                // 1. Under contention AddOrUpdate may run the update delegate more than once, but
                // only one result is stored.
                stats.AddOrUpdate(type, 1, (key, value) => ++value);
            }

            public long Get(WatcherChangeTypes type)
            {
                // Reading a type that has no count yet adds it with 0.
                return stats.GetOrAdd(type, 0);
            }

            public void Reset()
            {
                stats.Clear();
            }
        }

        /// <summary>
        /// These statics are read once when the type is first used, so later changes to these
        /// preferences do not reach them.
        /// </summary>
        private static readonly int TransferBufferSize = PreferencesFactory.get().getInteger("cfapi.transfer.buffersize");

        /// <summary>
        /// File-name patterns whose matches have their remote attributes checked at the start of
        /// FetchData.
        /// </summary>
        private static readonly FilesystemFilenameBlacklist nocache = new RegexFilesystemFilenameBlacklist(
                PreferencesFactory.get().getList("fs.filenames.nocache.regexp")
        );

        /// <summary>
        /// When the app blacklist preference is off, the disabled list is used, so
        /// FetchPlaceholders rejects no process.
        /// </summary>
        private static readonly FilesystemFilenameBlacklist apps =
                PreferencesFactory
                        .get()
                        .getBoolean("fs.apps.blacklist.enable")
                        ? new RegexFilesystemFilenameBlacklist(PreferencesFactory
                        .get()
                        .getList("fs.apps.blacklist.regexp"))
                        : FilesystemFilenameBlacklist.disabled;

        /// <summary>
        /// Cancelled in unmount and not recreated.
        /// </summary>
        private readonly CancellationTokenSource cancelTokenSource = new();
        /// <summary>
        /// Reentrant lock shared by the raw operations, the CloudFiles operations and the
        /// FetchPlaceholders listener.
        /// </summary>
        private readonly PathLock directorylock = new ReentrantPathLock();
        private readonly Preferences preferences = PreferencesFactory.get();
        private readonly DefaultFailureDiagnostics diagnostics = new DefaultFailureDiagnostics();
        /// <summary>
        /// Initial count of 1 so that unmount's Signal and the processor's own Signal together
        /// bring it to zero.
        /// </summary>
        private readonly CountdownEvent changeLock = new CountdownEvent(1);
        /// <summary>
        /// A background thread, so it does not keep the process alive if unmount never stops it.
        /// </summary>
        private readonly Thread changeProcessor = new Thread(ProcessChanges)
        { IsBackground = true };
        private readonly StorageTrackerStats stats = new StorageTrackerStats();

        private readonly SyncRootWatcher syncRootWatcher;
        private readonly FileSystemWatcherEventHandler eventHandler;
        private readonly FileSystemEventQueue eventQueue;

        /// <summary>
        /// These four fields are assigned in mount and stay null until it runs.
        /// </summary>
        private ChangeQueueWorker changeQueueWorker;
        private ConcurrentObjectQueue changes;
        private LocalCacheIndexer outOfSyncRecursive;
        private LocalCacheIndexer outOfSyncEvent;

        /// <summary>
        /// Entries with zero attributes or a blank path are skipped. Other entries are dispatched
        /// on their change type, and a combined Created|Deleted entry is ignored. Failures are
        /// logged and not rethrown. The count for the change type is incremented in finally, so
        /// skipped and failed entries are counted too.
        /// </summary>
        private void ProcessChange(FilesystemChange change)
        {
            Log.info("Process filesystem change {}", change);

            try
            {
                Audit.info("change {}", change);

                if (change.Attributes is 0 || string.IsNullOrWhiteSpace(change.Path))
                {
                    Log.info("Skip change with invalid Attributes or Path {}", change);
                    return;
                }

                switch (change.ChangeType)
                {
                    case WatcherChangeTypes.Created:
                        Change_Created(change);
                        break;
                    case WatcherChangeTypes.Changed:
                        Change_ContentsChanged(change);
                        break;
                    case WatcherChangeTypes.Renamed:
                        Change_Moved(change);
                        break;
                    case WatcherChangeTypes.Deleted:
                        Change_Deleted(change);
                        break;
                    case WatcherChangeTypes.Created | WatcherChangeTypes.Deleted:
                        // Ignore temporary creation and deletion 
                        break;
                }
            }
            catch (Exception e)
            {
                Log.warn("Failure processing change", e);
            }
            finally
            {
                stats.Increment(change.ChangeType);
            }
        }

        private Path ResolveId(string id, Local local)
        {
            return ResolveId(id, local, out var _);
        }
        /// <summary>
        /// When the id is unknown to the mapper, the path is derived from the local file's location
        /// and given the id as alias, and exists is set to false.
        /// </summary>
        private Path ResolveId(string id, Local local, out bool exists)
        {
            Path p;
            try
            {
                p = fileid.reverse(id);
                exists = true;
            }
            catch (NotfoundException)
            {
                Log.warn($"Unable to resolve path for id {id} for {local}");
                p = cfresolver.resolve(local).setAlias(id);
                exists = false;
            }

            return p;
        }

        /// <summary>
        /// The source is found through the file id. The previous local path is used only for
        /// logging. The target path comes from the new local location, keeps the source's type and
        /// carries the same id as alias.
        /// </summary>
        private void Change_Moved(FilesystemChange change)
        {
            Local? sourceLocal = null;
            if (change.PreviousPath != null)
            {
                sourceLocal = LocalFactory.get(change.PreviousPath);
            }

            Path sourcePath;
            try
            {
                sourcePath = fileid.reverse(change.FileId);
            }
            catch (NotfoundException)
            {
                Log.warn("Unable to resolve path for id {} for {}", change.FileId, sourceLocal);
                return;
            }

            var targetLocal = LocalFactory.get(change.Path);
            var targetPath = cfresolver.resolve(targetLocal).withType(sourcePath.getType());

            targetPath.setAlias(change.FileId);


            Log.debug("Processing renamed event for id {}, source local {}, source path {}, target local {} and target path {}", change.FileId, sourceLocal, sourcePath, targetLocal, targetPath);

            // The flag marks a move that was already applied on the remote. It is cleared here, so
            // it suppresses exactly one local rename event.
            if (metadata.read(sourcePath, MetadataStorage.Key.cf_remote_rename) != null)
            {
                Log.debug("Skip deleting {} with flag {} set already renamed on remote", sourcePath,
                    MetadataStorage.Key.cf_remote_rename);
                metadata.delete(sourcePath, MetadataStorage.Key.cf_remote_rename);
                return;
            }

            try
            {
                operations.rename(sourcePath, targetPath);
            }
            catch (Exception e)
            {
                exceptionHandler.Handle(e, targetPath);
            }
        }

        /// <summary>
        /// Needs the parent id to be known and the file id to be new; otherwise the event is
        /// skipped. For example, a second create event for an id that is already mapped is logged
        /// as a duplicate.
        /// </summary>
        private void Change_Created(FilesystemChange change)
        {
            var targetLocal = LocalFactory.get(change.Path).setBookmark(change.FileId);

            if (!fileid.TryReverse(change.ParentId, out var parentPath))
            {
                Log.warn($"Unable to resolve parentId for {targetLocal} - skip {change}");
                return;
            }

            if (fileid.TryReverse(change.FileId, out var existingPath))
            {
                Log.warn("Duplicate event for {} (event: {}, existing: {})", change.FileId, change.Path, existingPath);
                return;
            }

            var targetPath = new Path(parentPath, targetLocal.getName(), EnumSet.of(IsDirectory(change) ? AbstractPath.Type.directory : AbstractPath.Type.@file));
            targetPath.setAlias(change.FileId);
            Log.debug("Processing created event for id {}, local {} and path {}", change.FileId, targetLocal, targetPath);
            try
            {
                // write metadata of the file immediately
                SetTimestamps(metadata, targetPath, change.CreationTime, change.LastAccessTime, change.LastModificationTime);
                if (IsDirectory(change))
                {
                    operations.mkdir(targetPath);

                    // Directories created from synchronous events are handed to the non-recursive
                    // out-of-sync syncer to pick up their content.
                    if (!change.IsAsync)
                    {
                        outOfSyncEvent.index(targetPath, LocalCacheQuotaStrategy.NO_OP, ThreadPool.Priority.low);
                    }
                }
                else
                {
                    operations.touch(targetPath);  // Touch to generate placeholder including 0-byte size
                    // A file of 0 bytes is only touched. Any larger file is also uploaded from its
                    // local path.
                    if (change.FileSize > 0)
                    {
                        operations.write(targetPath, targetLocal, Application.notfound,
                            StreamProgress.noop, StreamCancelation.noop, new DisabledStreamListener());
                    }
                }
            }
            catch (Exception e)
            {
                exceptionHandler.Handle(e, targetPath);
                return;
            }
        }

        private bool IsDirectory(FilesystemChange change)
        {
            return change.Attributes.HasFlag(FileAttributes.Directory);
        }

        /// <summary>
        /// Stores the path under the key "Path". AbsolutePathFromNSDictionary reads it back and
        /// returns null when the key is missing.
        /// </summary>
        public static NSDictionary NSDictionaryForAbsolutePath(string path)
        {
            NSDictionary dict = new NSDictionary();
            dict.put("Path", path);
            return dict;
        }

        public static string? AbsolutePathFromNSDictionary(NSDictionary dict)
        {
            if (dict.containsKey("Path"))
            {
                return dict.get("Path").toString();
            }
            return null;
        }

        /// <summary>
        /// An id the mapper does not know is skipped. A delete already done on the remote has set
        /// the flag, which is cleared here so that only one event is suppressed.
        /// </summary>
        private void Change_Deleted(FilesystemChange change)
        {

            Path targetPath;
            try
            {
                targetPath = fileid.reverse(change.FileId);
            }
            catch (NotfoundException)
            {
                Log.warn($"Unable to resolve path for id {change.FileId} - skip {change}");
                return;
            }

            Log.debug("Resolved id {} to {} and {}", change.FileId, targetPath);
            if (metadata.read(targetPath, MetadataStorage.Key.cf_remote_delete) != null)
            {
                Log.debug("Skip deleting {} with flag {} set already deleted on remote", targetPath, MetadataStorage.Key.cf_remote_delete);
                metadata.delete(targetPath, MetadataStorage.Key.cf_remote_delete);
                return;
            }

            try
            {
                operations.delete(targetPath, true);
            }
            catch (Exception e)
            {
                exceptionHandler.Handle(e, targetPath);
            }
        }

        /// <summary>
        /// Handles a local change in three steps. It uploads content, or updates timestamps only,
        /// and then applies the placeholder's pin state. An id that resolves locally but not
        /// remotely is handed to Change_Created, which applies its own parent and duplicate checks.
        /// </summary>
        private void Change_ContentsChanged(FilesystemChange change)
        {
            var local = alias.resolve(change.FileId);
            if (local == null)
            {
                Log.warn($"Unable to resolve local for id {change.FileId} - skip {change}");
                return;
            }

            var targetpath = ResolveId(change.FileId, local, out var existsRemotely);

            if (!existsRemotely)
            {
                Log.debug("Received change for fileid not known, create {}", change.FileId);
                Change_Created(change);
                return;
            }

            Log.debug("Processing changed event for id {}, local {} and path {}", change.FileId, local, targetpath);

            var unableToGetState = CloudFiles.GetPlaceholderStandard(LocalExtensions.NativePath(local), out PlaceholderInfo info);
            try
            {
                // A null pin state means the placeholder info could not be read, which this code
                // treats as a file that is not a placeholder.
                PinState? currentPinState = unableToGetState != null ? null : info.PinState;

                if (!IsDirectory(change) && change.ContentChanged)
                {
                    SetTimestamps(metadata, targetpath, change.CreationTime, change.LastAccessTime,
                        change.LastModificationTime);

                    // Uploads when the file is not a placeholder, or when the placeholder holds
                    // modified data. The null check comes first, so info is read only when it was
                    // returned.
                    if (currentPinState == null || info.ModifiedDataSize > 0)
                    {
                        Log.debug("Submit write operation for {} {}", currentPinState == null ? "non-placeholder" : "placeholder", local);
                        operations.write(targetpath, local, Application.notfound,
                            StreamProgress.noop, StreamCancelation.noop, new DisabledStreamListener());
                    }
                }
                else
                {
                    // Directories and files without a content change compare the stored creation
                    // and modification timestamps with the event's values, converted the same way.
                    // setattr is sent only if either one differs.
                    var lastModificationTimestamp = MetadataStorage.Key.modificationdate.toTimestamp(metadata.read(targetpath,
                        MetadataStorage.Key.modificationdate));
                    var userModificationTimestamp =
                        UserDefaultsDateFormatter.ConvertDateTimeToJavaMilliseconds(change.LastModificationTime);
                    var lastCreationTimestamp = MetadataStorage.Key.creationdate.toTimestamp(metadata.read(targetpath,
                        MetadataStorage.Key.creationdate));
                    var userCreationTimestamp =
                        UserDefaultsDateFormatter.ConvertDateTimeToJavaMilliseconds(change.CreationTime);
                    if (userModificationTimestamp != lastModificationTimestamp ||
                        userCreationTimestamp != lastCreationTimestamp)
                    {
                        Log.debug("Submit setattr operation for timestamp only change of {}", local);
                        operations.setattr(targetpath,
                            java.lang.Long.valueOf(userCreationTimestamp), java.lang.Long.valueOf(userModificationTimestamp),
                            java.lang.Long.valueOf(UserDefaultsDateFormatter.ConvertDateTimeToJavaMilliseconds(change.LastAccessTime)));
                    }
                }

                // Pin states map to cache actions: Unpinned dehydrates, Pinned hydrates, Excluded
                // submits the local sync state, and Unspecified clears the sync marker.
                if (currentPinState != null)
                {
                    switch (currentPinState)
                    {
                        case PinState.Unpinned:
                            DehydratePlaceholder(local, targetpath);
                            break;
                        case PinState.Pinned:
                            HydratePlaceholder(local, targetpath);
                            break;
                        case PinState.Excluded:
                            state.submit(new FilesystemCacheReference(targetpath), new SetStateDelayedSubmitter.PathAndState(targetpath, FileStatusService.SyncState.local), true);
                            break;
                        case PinState.Unspecified:
                            if (metadata.read(targetpath, MetadataStorage.Key.sync) != null)
                            {
                                metadata.delete(targetpath, MetadataStorage.Key.sync);
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                exceptionHandler.Handle(e, targetpath);
            }
        }

        /// <summary>
        /// Same three-flag mask as in FetchData. A failure to read the state is logged and counts
        /// as not fully hydrated.
        /// </summary>
        public bool IsFullyHydrated(Local local)
        {
            PlaceholderState placeholderState = default;
            var unableToGetState = CloudFiles.GetPlaceholderState(local.getAbsolute(), ref placeholderState);
            if (unableToGetState != null)
            {
                Log.warn($"Failure retrieving placeholder state for {local}", unableToGetState);
            }
            else if ((placeholderState & (PlaceholderState.Placeholder | PlaceholderState.Partial | PlaceholderState.PartiallyOnDisk)) == PlaceholderState.Placeholder)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Directories only lose the sync marker. Files also need an id from the alias resolver;
        /// without one nothing happens. With one, the cache is truncated and then the marker is
        /// deleted.
        /// </summary>
        private void DehydratePlaceholder(Local local, Path path)
        {
            if (local.isDirectory())
            {
                metadata.delete(path, MetadataStorage.Key.sync);
                return;
            }
            var currentId = alias.create(local);
            if (currentId == null || string.IsNullOrWhiteSpace(currentId))
            {
                return;
            }
            Log.info("Dehydrate {}", local);
            callbacks.truncate(path);
            metadata.delete(path, MetadataStorage.Key.sync);
        }

        /// <summary>
        /// The sync marker makes this run once per pin: a second Pinned event is ignored until
        /// Unpinned or Unspecified clears the marker. The marker is written before the work is
        /// submitted.
        /// </summary>
        private void HydratePlaceholder(Local local, Path path)
        {
            var currentId = alias.create(local);
            if (currentId == null || string.IsNullOrWhiteSpace(currentId))
            {
                return;
            }
            if (metadata.read(path, MetadataStorage.Key.sync) != null)
            {
                // Skip as already set
                return;
            }
            metadata.write(path, MetadataStorage.Key.sync, new NSDictionary());
            if (local.isDirectory())
            {
                CfWrapper.TransferStatus transferStatus;
                using (var item = new ShellItem(local.getAbsolute()))
                {
                    transferStatus = item.TransferStatusFlags;
                }

                // A folder whose content is entirely online is indexed with the user action. A
                // folder in any other transfer state gets nothing beyond the marker.
                if (transferStatus == CfWrapper.TransferStatus.EntirelyOnLine)
                {
                    Log.info("Send folder {} not fetched yet to indexer", local);
                    operations.getIndexer().cache(path, new DefaultQueueReadSubmitter(operations.getSyncOperations()), callbacks,
                            new DefaultIndexerCallback(operations.getIndexer(), new DisabledReloadService(),
                                    DirectoryIndexer.Action.user));
                    return;
                }
            }
            else if (!IsFullyHydrated(local))
            {
                // A file with a pending cache hydration key is skipped, so the same file does not
                // get a second read request.
                if (metadata.read(path, MetadataStorage.Key.cf_pending_cache_hydration) != null)
                {
                    Log.debug("Skip hydration of {} as already in progress", local);
                    return;
                }
                Log.info("Hydrate {}", local);
                new DefaultQueueReadSubmitter(operations.getSyncOperations()).read(local, path);
            }
        }
        /// <summary>
        /// Static entry point of the processor thread; state is the filesystem instance.
        /// TryAddCount fails once unmount has already brought the count to zero, and only a
        /// successful add is signalled back. Each entry is read with poll, processed and then
        /// removed, so an entry is removed only after it has been processed.
        /// </summary>
        private static void ProcessChanges(object? state)
        {
            var filesystem = (CloudFilesFilesystem)state!;
            var queue = filesystem.changes;
            var lockTaken = filesystem.changeLock.TryAddCount();

            try
            {
                FilesystemChange? change;
                while ((change = queue.poll() as FilesystemChange) != null)
                {
                    Log.debug("Processing change {} with current queue size {}", change, queue.size());
                    filesystem.ProcessChange(change);
                    queue.remove();
                }
            }
            catch (java.lang.IllegalStateException)
            { /* ignore as stop was called */
            }
            catch (Exception ex)
            {
                Log.error("Change processor failed", ex);
            }
            finally
            {
                if (lockTaken) filesystem.changeLock.Signal();
            }

            Log.debug("Abort reading changes from queue");
        }


        /// <summary>
        /// Only logs; no change tracking is rebuilt here.
        /// </summary>
        private void EventHandler_Reset(object? sender, ErrorEventArgs args)
        {
            Log.warn("Reset tracker due to lost change tracking");
        }

        /// <summary>
        /// Does nothing when the icon service has no badge for the bookmark's protocol; in that
        /// case the display name is not set either.
        /// </summary>
        private void SetDisplayResources(Local syncRoot, Host bookmark, Path workdir)
        {
            var badgePath = iconService.IconPath(bookmark.getProtocol());
            if (string.IsNullOrWhiteSpace(badgePath))
            {
                return;
            }
            CloudFilesUtils.SetFolderBadge(cf, syncRootFinder, syncRoot, badgePath);
            CloudFilesUtils.SetDisplayName(cf, syncRootFinder, bookmark, syncRoot, BookmarkNameProvider.toString(bookmark));
        }

        /// <summary>
        /// Each date is converted by ConvertDateTimeToJavaMilliseconds, the same conversion
        /// Change_ContentsChanged uses for its comparison. Unchanged dates therefore compare equal
        /// there.
        /// </summary>
        private static void SetTimestamps(MetadataService metadata, Path path, DateTime created, DateTime accessed,
            DateTime modified)
        {
            void WriteDateTime(MetadataService metadata, Path path, MetadataStorage.Key key, DateTime dateTime)
            {
                metadata.write(path, key, key.toDictionary(UserDefaultsDateFormatter.ConvertDateTimeToJavaMilliseconds(dateTime)));
            }
            WriteDateTime(metadata, path, MetadataStorage.Key.creationdate, created);
            WriteDateTime(metadata, path, MetadataStorage.Key.modificationdate, modified);
            WriteDateTime(metadata, path, MetadataStorage.Key.lastaccess, accessed);
        }
    }
}
