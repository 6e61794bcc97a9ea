/*
 * Queues sync-state changes for local files and stores each pending one in metadata under
 * cf_pending_setstate, keyed by file id. open() can then resubmit entries found there. submit
 * writes the entry before handing the request to the base submitter, and remove and the callback
 * delete it. When the callback runs, it resolves the local file and applies the state through the
 * Cloud Files pin and in-sync calls or the shell sync-error flag. It then reloads every ancestor
 * directory up to the root and clears the stored entry.
 */
using Ch.Cyberduck.Core;
using Ch.Renrinix.Mountainduck.Core.System;
using ch.cyberduck.core;
using Path = ch.cyberduck.core.Path;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.sync.metadata;
using ch.renrinix.mountainduck.sync.status;
using CfWrapper;
using com.dd.plist;
using java.lang;
using java.util;
using org.apache.logging.log4j;
using Object = java.lang.Object;

namespace Ch.Renrinix.Mountainduck.Cloudfiles;

public class SetStateDelayedSubmitter : DelayedSubmitter
{
    private static readonly Logger Log = LogManager.getLogger(typeof(SetStateDelayedSubmitter).FullName);
    private readonly FileidMapper fileid;
    private readonly MetadataService metadata;
    private readonly WorkdirRetrieval workdir;

    /// <summary>
    /// The default delay is read as an integer from the preference "cfapi.setstate.expiry.ms" and
    /// widened to long for the base submitter.
    /// </summary>
    public SetStateDelayedSubmitter(CloudFiles cf, WorkdirRetrieval workdir, MetadataService metadata,
        FileidMapper fileid, LocalAliasResolver @alias, ReloadService reload) : this(cf, workdir, metadata, fileid, alias, reload,
        PreferencesFactory.get().getInteger("cfapi.setstate.expiry.ms"))
    {
    }

    public SetStateDelayedSubmitter(CloudFiles cf, WorkdirRetrieval workdir, MetadataService metadata,
        FileidMapper fileid, LocalAliasResolver @alias, ReloadService reload,
        long delay) : base(new SetStateCallback(cf, workdir, metadata, fileid, alias, reload), delay)
    {
        this.workdir = workdir;
        this.metadata = metadata;
        this.fileid = fileid;
    }

    public override void open()
    {
        base.open();
        // Runs after base.open(). Each stored key is a file id that is mapped back to a path and
        // resubmitted with its saved state name. Entries without a "SyncState" key are neither
        // submitted nor removed.
        var pending = MetadataStorage.wrap(metadata.read(
            workdir.getWorkdir(), MetadataStorage.Key.cf_pending_setstate));
        var paths = pending.allKeys();
        Log.debug("Submit {} pending set state", paths.Length);
        foreach (var reference in paths)
        {
            try
            {
                var path = fileid.reverse(reference);
                var state = (NSDictionary)pending.@get(reference);
                if (state.containsKey("SyncState"))
                {
                    var value = ((Object)state.@get("SyncState")).toString();
                    submit(new FilesystemCacheReference(path), new PathAndState(path, FileStatusService.SyncState.valueOf(value)));
                }
            }
            catch (NotfoundException)
            {
                var removeFiles = new HashSet();
                removeFiles.add(reference);
                metadata.update(workdir.getWorkdir(), MetadataStorage.Key.cf_pending_setstate, new NSDictionary(), removeFiles);
            }
        }
    }

    public override void submit(object reference, object pathAndState, bool repeat)
    {
        // Uses timestamp 0 and takes the delay from "cfapi.setstate.retry.ms", not the
        // constructor's expiry delay.
        submit(reference, pathAndState, Long.valueOf(0), Long.valueOf(PreferencesFactory.get().getLong("cfapi.setstate.retry.ms")), repeat);
    }

    public override void submit(object reference, object pathAndState, Long timestamp, Long delay, bool repeat)
    {
        Log.debug("Submit {} with delay {}", pathAndState, delay);
        var pathState = (PathAndState)pathAndState;
        string fileId;
        try
        {
            // When the path has no file id, the request is neither stored nor queued; it is
            // dropped after the warning.
            fileId = (string)fileid.get(pathState.Path);
        }
        catch (NotfoundException)
        {
            Log.warn($"Unable to resolve path for {pathState.Path}");
            return;
        }
        var files = new NSDictionary();
        // Stored as a dictionary {"SyncState": enum name} under the file id. This is the same
        // shape open() reads back with SyncState.valueOf. Writing it before base.submit keeps a
        // record of the request while it waits for its delay.
        files.put(fileId, MetadataStorage.Key.toDictionary("SyncState", pathState.State.name()));
        metadata.update(workdir.getWorkdir(), MetadataStorage.Key.cf_pending_setstate, files, Collections.EMPTY_SET);
        base.submit(reference, pathAndState, timestamp, delay, repeat);
    }

    public override void remove(object reference)
    {
        // The reference must be a FilesystemCacheReference.
        var path = ((FilesystemCacheReference)reference).getFile();
        var removeFiles = new HashSet();
        string fileId;
        try
        {
            fileId = (string)fileid.get(path);
        }
        catch (NotfoundException)
        {
            Log.warn($"Unable to resolve path for {path}");
            // The early return also skips base.remove, so a reference whose path has no file id
            // stays in the base submitter.
            return;
        }
        removeFiles.add(fileId);
        metadata.update(workdir.getWorkdir(), MetadataStorage.Key.cf_pending_setstate, new NSDictionary(), removeFiles);
        base.remove(reference);
    }

    /// <summary>
    /// Immutable pair carried as the queued value; ToString feeds the debug log in submit.
    /// </summary>
    public class PathAndState
    {
        public PathAndState(Path path, FileStatusService.SyncState state)
        {
            Path = path;
            State = state;
        }

        public Path Path { get; }

        public FileStatusService.SyncState State { get; }

        public override string ToString()
        {
            return $"{nameof(Path)}: {Path}, {nameof(State)}: {State}";
        }
    }

    /// <summary>
    /// Performs the actual state change for one queued PathAndState when the base submitter invokes
    /// it.
    /// </summary>
    private class SetStateCallback : Callback
    {
        private static readonly Logger Log = LogManager.getLogger(typeof(SetStateCallback).FullName);
        private readonly WorkdirRetrieval _workdir;
        private readonly CloudFiles cf;
        private readonly FileidMapper fileid;
        private readonly LocalAliasResolver _fileAlias;
        private readonly MetadataService metadata;
        private readonly ReloadService _reload;

        public SetStateCallback(CloudFiles cf, WorkdirRetrieval workdir, MetadataService metadata,
            FileidMapper fileid, LocalAliasResolver alias, ReloadService reload)
        {
            this.cf = cf;
            _workdir = workdir;
            this.metadata = metadata;
            this.fileid = fileid;
            _fileAlias = alias;
            _reload = reload;
        }

        /// <summary>
        /// Returns true when the request is finished: the state was applied, the file has no local
        /// alias, or the file no longer exists. The last two also clear the stored entry. If
        /// applying the state throws, it returns false, skips the reload and keeps the stored
        /// entry.
        /// </summary>
        public bool invoke(object o)
        {
            var pathAndState = o as PathAndState;
            var path = pathAndState.Path;
            var state = pathAndState.State;
            var local = _fileAlias.resolve(path);
            if (local == null)
            {
                Log.warn($"Failure resolving {path}");
                Remove(path);
                return true;
            }
            Log.debug($"Resolved {path} to {local}");
            if (!local.exists())
            {
                Log.warn($"File {local} does not exist anymore");
                Remove(path);
                return true;
            }
            try
            {
                // ready and pinnedCached share the in-sync path. Any other state is only logged,
                // yet still reaches the reload and removal below.
                switch ((FileStatusService.SyncState.__Enum)state.ordinal())
                {
                    case FileStatusService.SyncState.__Enum.ready:
                    case FileStatusService.SyncState.__Enum.pinnedCached:
                        Synced(local);
                        break;
                    case FileStatusService.SyncState.__Enum.error:
                        Error(local, path);
                        break;
                    case FileStatusService.SyncState.__Enum.syncing:
                        InProgress(local);
                        break;
                    case FileStatusService.SyncState.__Enum.excluded:
                        Exclude(local, path);
                        break;
                    default:
                        Log.warn($"Unknown state {state} for {local}");
                        break;
                }
            }
            catch (System.Exception e)
            {
                Log.warn($"Failure to set state {state} for {local}: {e.Message}");
                return false;
            }
            // Parents are reloaded before the pending entry is cleared.
            Reload(path);
            Remove(path);
            Log.info("Successfully set state {} for {}", state, local);
            return true;
        }

        /// <summary>
        /// Clears only the stored metadata entry. Unlike the outer remove(), it does not touch the
        /// base submitter's queue.
        /// </summary>
        private void Remove(Path path)
        {
            var removeFiles = new HashSet();
            string fileId;
            try
            {
                fileId = (string)fileid.get(path);
            }
            catch (NotfoundException)
            {
                Log.warn($"Unable to resolve path for {path}");
                return;
            }
            removeFiles.add(fileId);
            metadata.update(_workdir.getWorkdir(), MetadataStorage.Key.cf_pending_setstate, new NSDictionary(), removeFiles);
        }

        private void Reload(Path path)
        {
            // Walks up from the path. At each step it reloads the parent with a one-entry map
            // marking the child as changed. For /a/b/c.txt this gives reload(/a/b, {/a/b/c.txt}),
            // reload(/a, {/a/b}) and reload(/, {/a}). With IndexingReloadService, the first step
            // indexes nothing because its key is a file.
            for (var directory = path; !directory.isRoot(); directory = directory.getParent())
            {
                var parent = directory.getParent();
                var local = _fileAlias.resolve(parent);
                if (local == null)
                {
                    Log.error($"Failed to resolve local path for parent {parent}");

                    // Stops the whole walk, so ancestors above an unresolvable parent are not
                    // reloaded.
                    return;
                }
                _reload.reload(parent, local, Collections.singletonMap(directory, ReloadService.Change.changed));
            }
        }

        private void Synced(ch.cyberduck.core.Local local)
        {
            // The file is made a placeholder first, so the pin and in-sync calls act on a cloud
            // file.
            ConvertToPlaceholder(local);
            cf.SetPinState(local.getAbsolute(), PinState.Inherit, SetPinFlags.None);
            cf.SetInSyncState(local.getAbsolute(), InSyncState.InSync, SetInSyncFlags.None);
        }

        private void Error(ch.cyberduck.core.Local local, Path path)
        {
            ConvertToPlaceholder(local);
            // The flag comes from ErrorStatusService's current status for the path, not from the
            // queued state. An error request whose metadata no longer reports error therefore
            // clears the flag.
            var syncError = new ErrorStatusService(metadata).getStatus(path).getState() == FileStatusService.SyncState.error;
            using var shellItem = new ShellItem(local.getAbsolute());
            // The shell item is written only when its flag differs, and the using declaration
            // disposes it at method end.
            if (shellItem.SyncError != syncError)
            {
                shellItem.SyncError = syncError;
            }
        }

        private void InProgress(ch.cyberduck.core.Local local)
        {
            ConvertToPlaceholder(local);
            cf.SetPinState(local.getAbsolute(), PinState.Inherit, SetPinFlags.None);
            // Same steps as Synced except the file is marked NotInSync.
            cf.SetInSyncState(local.getAbsolute(), InSyncState.NotInSync, SetInSyncFlags.None);
        }

        private void Exclude(ch.cyberduck.core.Local local, Path path)
        {
            // Converts to a regular file before pinning as Excluded.
            ConvertToRegularFile(local);
            cf.SetPinState(local.getAbsolute(), PinState.Excluded, SetPinFlags.None);
        }

        private void ConvertToPlaceholder(ch.cyberduck.core.Local local)
        {
            // A null result or a success HRESULT leaves the file unchanged, since it is treated as
            // already a placeholder.
            var hResult = CloudFiles.GetPlaceholderStandard(local.getAbsolute(), out _)?.HResult;
            if (hResult != null)
            {
                global::Windows.Win32.Foundation.HRESULT hr = hResult.Value;
                if (hr.Failed)
                {
                    if (hr == CloudFilesExceptionHandler.E_NOT_A_CLOUD_FILE)
                    {
                        Log.warn($"File {local} is not a placeholder yet");
                        // The identity blob passed with the conversion is the UTF-8 bytes of "-".
                        cf.ConvertToPlaceholder(local.getAbsolute(), global::Windows.Security.Cryptography.CryptographicBuffer.ConvertStringToBinary("-", global::Windows.Security.Cryptography.BinaryStringEncoding.Utf8));
                        Log.info("Successfully converted {} to a placeholder", local);
                        return;
                    }
                    // Any other failure throws with the code in eight hex digits. invoke catches
                    // this and returns false.
                    throw new System.Exception($"Failure retrieving placeholder information for {local} with error code {hResult.Value:X8}");
                }
            }
        }

        private void ConvertToRegularFile(ch.cyberduck.core.Local local)
        {
            // Mirrors ConvertToPlaceholder's status check, but here a file that is not a cloud
            // file is left alone and a placeholder is converted.
            var hResult = CloudFiles.GetPlaceholderStandard(local.getAbsolute(), out _)?.HResult;
            if (hResult != null)
            {
                global::Windows.Win32.Foundation.HRESULT hr = hResult.Value;
                if (hr.Failed)
                {
                    if (hr == CloudFilesExceptionHandler.E_NOT_A_CLOUD_FILE)
                    {
                        Log.warn($"File {local} is not a placeholder");
                        return;
                    }
                    throw new System.Exception($"Failure retrieving placeholder information for {local} with error code {hResult.Value:X8}");
                }
            }
            cf.ConvertToRegularFile(local.getAbsolute());
        }
    }
}
