/*
 * Queues placeholder metadata updates and stores each pending one in metadata under
 * cf_pending_update_placeholder. Each entry holds the serialized path attributes keyed by file id,
 * so open() can deserialize and resubmit them. submit stores before queueing, and remove and the
 * callback clear the entry. The callback updates the placeholder's size and dates only when the
 * placeholder status service reports ready or pinnedCached. Other states are skipped, but their
 * entries are still cleared.
 */
using Ch.Cyberduck.Core;
using Ch.Renrinix.Mountainduck.Core.System;
using ch.cyberduck.core;
using Path = ch.cyberduck.core.Path;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.serializer;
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

public class UpdatePlaceholderDelayedSubmitter : DelayedSubmitter
{
    private static readonly Logger Log = LogManager.getLogger(typeof(UpdatePlaceholderDelayedSubmitter).FullName);
    private readonly FileidMapper fileid;
    private readonly MetadataService metadata;
    private readonly WorkdirRetrieval workdir;

    /// <summary>
    /// The default delay comes from the integer preference "cfapi.updateplaceholder.expiry.ms".
    /// </summary>
    public UpdatePlaceholderDelayedSubmitter(CloudFiles cf, WorkdirRetrieval workdir, MetadataService metadata, FileidMapper fileid,
        LocalAliasResolver alias) : this(cf, workdir, metadata, fileid,
        alias, PreferencesFactory.get().getInteger("cfapi.updateplaceholder.expiry.ms"))
    {
    }

    public UpdatePlaceholderDelayedSubmitter(CloudFiles cf, WorkdirRetrieval workdir, MetadataService metadata, FileidMapper fileid,
        LocalAliasResolver alias,
        long delay) : base(new UpdatePlaceholderCallback(metadata, workdir, alias, fileid, cf), delay)
    {
        this.metadata = metadata;
        this.fileid = fileid;
        this.workdir = workdir;
    }

    public override void open()
    {
        base.open();
        // Runs after base.open(). Stored attributes are rebuilt with PathAttributesDictionary and
        // resubmitted under their reverse-mapped path.
        var pending = MetadataStorage.wrap(metadata.read(
            workdir.getWorkdir(), MetadataStorage.Key.cf_pending_update_placeholder));
        var paths = pending.allKeys();
        Log.debug("Submit {} pending update placeholder operations", paths.Length);
        foreach (var reference in paths)
        {
            try
            {
                var path = fileid.reverse(reference);
                var attributes = (NSDictionary)pending.@get(reference);
                var pathAttributes = new PathAttributesDictionary().deserialize(attributes);
                submit(new FilesystemCacheReference(path), new PathAndAttributes(path, pathAttributes));
            }
            catch (NotfoundException)
            {
                var removeFiles = new HashSet();
                removeFiles.add(reference);
                metadata.update(workdir.getWorkdir(), MetadataStorage.Key.cf_pending_update_placeholder, new NSDictionary(), removeFiles);
            }
        }
    }

    public override void submit(object file, object pathAndAttributes, bool repeat)
    {
        // Uses timestamp 0 and takes the delay from "cfapi.updateplaceholder.retry.ms" instead of
        // the constructor delay.
        submit(file, pathAndAttributes, Long.valueOf(0L), Long.valueOf(PreferencesFactory.get().getLong("cfapi.updateplaceholder.retry.ms")), repeat);
    }

    public override void submit(object reference, object pathAndAttributes, Long timestamp, Long delay, bool repeat)
    {
        var pathatts = pathAndAttributes as PathAndAttributes;
        Log.debug("Submit {} with delay {}", pathatts, delay);
        string fileId;
        try
        {
            fileId = (string)fileid.get(pathatts.Path);
        }
        catch (NotfoundException)
        {
            Log.warn($"Unable to resolve path for {pathatts.Path}");
            // Without a file id the update is neither stored nor queued.
            return;
        }
        var files = new NSDictionary();
        // The attributes are serialized with the shared serializer. open() reads this form back
        // through PathAttributesDictionary.
        files.put(fileId, (NSDictionary)pathatts.Attributes.serialize(SerializerFactory.get()));
        metadata.update(workdir.getWorkdir(), MetadataStorage.Key.cf_pending_update_placeholder, files, Collections.EMPTY_SET);
        base.submit(reference, pathatts, timestamp, delay, repeat);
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
            // The early return also skips base.remove, leaving the reference queued in the base
            // submitter.
            return;
        }
        removeFiles.add(fileId);
        metadata.update(workdir.getWorkdir(), MetadataStorage.Key.cf_pending_update_placeholder, new NSDictionary(), removeFiles);
        base.remove(reference);
    }

    /// <summary>
    /// Immutable pair carried as the queued value; ToString is used in the debug log.
    /// </summary>
    public class PathAndAttributes
    {
        public PathAndAttributes(Path path, PathAttributes attributes)
        {
            Path = path;
            Attributes = attributes;
        }

        public Path Path { get; }

        public PathAttributes Attributes { get; }

        public override string ToString()
        {
            return $"{nameof(Path)}: {Path}, {nameof(Attributes)}: {Attributes}";
        }
    }


    private class UpdatePlaceholderCallback : Callback
    {
        private static readonly Logger Log = LogManager.getLogger(typeof(UpdatePlaceholderCallback).FullName);
        private readonly MetadataService _metadata;
        private readonly WorkdirRetrieval _workdir;
        private readonly LocalAliasResolver _fileAlias;
        private readonly FileidMapper _fileid;
        private readonly CloudFiles _cf;
        /// <summary>
        /// Built once from the metadata service and queried on every invoke for the placeholder's
        /// current state.
        /// </summary>
        private readonly PlaceholderStatusService status;

        public UpdatePlaceholderCallback(MetadataService metadata, WorkdirRetrieval workdir, LocalAliasResolver alias, FileidMapper fileid, CloudFiles cf)
        {
            _metadata = metadata;
            _workdir = workdir;
            _fileAlias = alias;
            _fileid = fileid;
            _cf = cf;
            status = new PlaceholderStatusService(_metadata);
        }

        /// <summary>
        /// Returns true when the request is finished: the placeholder was updated, the update was
        /// skipped, or the file has no local alias or no longer exists. Each of these clears the
        /// stored entry. It returns false only when the update call throws, which keeps the entry.
        /// </summary>
        public bool invoke(object p)
        {
            var pathAndAttributes = p as PathAndAttributes;
            var path = pathAndAttributes.Path;
            var pathAttributes = pathAndAttributes.Attributes;
            var local = _fileAlias.resolve(path);
            if (local == null)
            {
                Log.warn($"Failure resolving {path}");
                Remove(path);
                return true;
            }
            if (!local.exists())
            {
                Log.warn($"Placeholder {local} does not exist anymore");
                Remove(path);
                return true;
            }
            // The decision uses the status stored in metadata at run time, not anything in the
            // queued attributes.
            var sync = status.getStatus(path).getState();
            switch ((FileStatusService.SyncState.__Enum)sync.ordinal())
            {
                case FileStatusService.SyncState.__Enum.ready:
                case FileStatusService.SyncState.__Enum.pinnedCached:
                    // Update placeholder only if in-sync
                    try
                    {
                        Log.debug("Update placeholder for {} with attributes {}", local, pathAttributes);
                        // Java millisecond dates are converted to DateTime. The modification date
                        // fills both the last-write and change-time arguments, and MarkInSync
                        // marks the placeholder in sync.
                        _cf.UpdatePlaceholder(local.getAbsolute(), pathAttributes.getSize(),
                            DateTimeFactory.FromJavaMilliseconds(pathAttributes.getCreationDate()),
                            DateTimeFactory.FromJavaMilliseconds(pathAttributes.getAccessedDate()),
                            DateTimeFactory.FromJavaMilliseconds(pathAttributes.getModificationDate()),
                            DateTimeFactory.FromJavaMilliseconds(pathAttributes.getModificationDate()),
                            null, null, UpdateFlags.MarkInSync, null, out _);
                    }
                    catch (java.lang.Exception e)
                    {
                        Log.warn($"Failure to delete {path} in cache : {e.Message}", e);
                        return false;
                    }
                    Log.info("Successfully updated {}", local);
                    break;
                // Skipped states still fall through to Remove, so the pending update is dropped
                // rather than kept.
                default:
                    Log.warn($"Skip updating placeholder {local} with state {sync}");
                    break;
            }
            Remove(path);
            return true;
        }

        /// <summary>
        /// Clears only the stored metadata entry, leaving the base submitter's queue as it is.
        /// </summary>
        private void Remove(Path path)
        {
            var removeFiles = new HashSet();
            string fileId;
            try
            {
                fileId = (string)_fileid.get(path);
            }
            catch (NotfoundException)
            {
                Log.warn($"Unable to resolve path for {path}");
                return;
            }
            removeFiles.add(fileId);
            _metadata.update(_workdir.getWorkdir(), MetadataStorage.Key.cf_pending_update_placeholder, new NSDictionary(), removeFiles);
        }
    }
}
