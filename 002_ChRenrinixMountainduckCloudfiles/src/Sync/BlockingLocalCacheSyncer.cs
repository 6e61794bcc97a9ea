/*
 * Reconciles a locally cached directory with the working set of known remote items and reports the
 * differences as FilesystemChange entries on the shared ConcurrentObjectQueue. index walks the
 * local children of one directory, and Process classifies each child as created, renamed or
 * changed from its Cloud Files transfer and placeholder state. Process also returns the identifier
 * each child claims. Identifiers in the working set that no local child claimed are then reported
 * as deleted. FileidMapper maps paths to identifiers in both directions.
 */
using System;
using System.IO;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.threading;
using Ch.Renrinix.Mountainduck.Cloudfiles.Operations.Internal;
using CfWrapper;
using Windows.Win32.Foundation;
using Ch.Renrinix.Mountainduck.Core.Fs;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.queue.tape;
using ch.renrinix.mountainduck.sync.quota;
using org.apache.logging.log4j;
using Exception = java.lang.Exception;
using ThreadPool = ch.cyberduck.core.threading.ThreadPool;
using File = System.IO.File;
using Path = ch.cyberduck.core.Path;

namespace Ch.Renrinix.Mountainduck.Cloudfiles.Sync;

#pragma warning disable CS0168
#pragma warning disable CS8622

class BlockingLocalCacheSyncer : LocalCacheIndexer
{
    private static readonly Logger Log = LogManager.getLogger(typeof(BlockingLocalCacheSyncer).FullName);

    private static readonly Logger Audit = LogManager.getLogger("audit.cloudfiles");

    private readonly WorkingSet workingset;

    private readonly MountResolver resolver;

    private readonly FileidMapper fileid;

    private readonly ConcurrentObjectQueue changes;
    
    private readonly bool isAsync;

    public BlockingLocalCacheSyncer(CloudFiles cf, WorkingSet workingset, MountResolver resolver, FileidMapper fileid, ConcurrentObjectQueue changes, bool isAsync)
    {
        this.workingset = workingset;
        this.resolver = resolver;
        this.fileid = fileid;
        this.changes = changes;
        this.isAsync = isAsync;
    }

    public void index(Path directory, LocalCacheQuotaStrategy strategy, ThreadPool.Priority priority)
    {
        Audit.info($"index {directory}, strategy={strategy}, priority={priority}");
        string parentId = fileid.generateIdentifier(directory);
        Log.debug("List directory contents for {} with item identifier {}", directory, parentId);
        // Identifiers the working set holds for this directory's children. Each one claimed by a
        // local child is removed, so whatever is left afterwards has no local counterpart.
        var identifiers = workingset.list(parentId);
        Local localParentDirectory = resolver.resolve(directory);

        PlaceholderStates placeholderStates;
        using (ShellItem shellItem = new ShellItem(localParentDirectory.getAbsolute()))
        {
            placeholderStates = shellItem.FilePlaceholderStatus;
        }
        // A directory whose placeholder is not marked in sync is skipped entirely: no child is
        // processed, none is visited by the strategy and none is reported deleted.
        if (!placeholderStates.HasFlag(PlaceholderStates.InSync))
        {
            Log.debug("Skip folder {} with flags {}", localParentDirectory, placeholderStates);
            return;
        }
        java.util.Iterator iterator = localParentDirectory.list().iterator();
        while (iterator.hasNext())
        {
            var cachedFile = (Local)iterator.next();
            Path path = new Path(directory, cachedFile.getName(), cachedFile.isDirectory() ? java.util.EnumSet.of(AbstractPath.Type.directory) : java.util.EnumSet.of(AbstractPath.Type.file));

            string id = this.Process(parentId, path, cachedFile);
            // Removing the returned id is what keeps the item out of the delete pass below. For
            // example, a working set of {A, B, C} with local children resolving to A and B leaves
            // C to be reported deleted.
            if (id != null && !identifiers.remove(id))
            {
                Log.warn("File {} with id {} could not be found in workingset to be removed", cachedFile, id);
            }
            strategy.visit(path);
        }
        // remove any deleted remote items
        foreach (string identifier in identifiers)
        {
            try
            {
                // Deleted changes carry size 0, the current time for every timestamp, and
                // Directory or Normal attributes taken from the remote path type. An identifier
                // with no path mapping is logged and not reported.
                Path path = fileid.reverse(identifier);
                Audit.info("delete {}, id={}", path, identifier);
                FilesystemChange filesystemChange = new FilesystemChange(WatcherChangeTypes.Deleted, identifier, parentId, null, 0L, DateTime.Now, DateTime.Now, DateTime.Now, DateTime.Now, false, (path.isDirectory() ? FileAttributes.Directory : FileAttributes.Normal), resolver.resolve(path).getAbsolute(), null, isAsync);
                changes.add(filesystemChange);
            }
            catch (NotfoundException)
            {
                Log.warn("No mapping found for id {}", identifier);
            }
        }
    }

    public void shutdown()
    {
    }

    public void purge(Path p)
    {
    }

    public void flush()
    {
    }

    /// <summary>
    /// Returns the identifier the local item accounts for, and may queue one change for it. Only
    /// items whose transfer status has NeedsUpload set are examined. Any other item, or any
    /// exception thrown while examining one, yields the identifier generated from the path, with no
    /// change queued.
    /// </summary>
    private string Process(string parentId, Path file, Local local)
    {
        Log.debug("Processing {}", local);
        try
        {
            CfWrapper.TransferStatus status;
            using (ShellItem shellItem = new ShellItem(local.getAbsolute()))
            {
                status = shellItem.TransferStatusFlags;
            }

            if (status.HasFlag(TransferStatus.NeedsUpload))
            {
                Log.debug("Needs upload flag detected for {}", local);
                CfWrapper.PlaceholderInfo placeholder;
                // If the call returns null, r stays null and the placeholder is used as returned.
                // A failing HRESULT is handled below, and a succeeding one also falls through to
                // the placeholder.
                int? r = CfWrapper.CloudFiles.GetPlaceholderStandard(local.getAbsolute(), out placeholder)?.HResult;
                if (r != null)
                {
                    HRESULT code = r.GetValueOrDefault();
                    if (code.Failed)
                    {
                        string id = this.fileid.generateIdentifier(file);
                        if (code == CloudFilesExceptionHandler.E_NOT_A_CLOUD_FILE)
                        {
                            Log.info("New item {} detected not a placeholder yet", local);
                            // existingId is the identifier already mapped to this path, and
                            // itempath is the path already mapped to the generated id. Together
                            // they tell a new item apart from a rename or a replacement.
                            fileid.TryGet(file, out var existingId);
                            fileid.TryReverse(id, out var itempath);
                            // If neither mapping exists, the item is brand new and is reported as
                            // Created with content changed. If only itempath exists, the generated
                            // id belongs to another path, so the item is reported as renamed from
                            // that path.
                            if (existingId == null)
                            {
                                if (itempath == null)
                                {
                                    FilesystemChange filesystemChange = new FilesystemChange(WatcherChangeTypes.Created, id, parentId, null, local.attributes().getSize(), File.GetLastWriteTime(local.getAbsolute()), File.GetLastWriteTime(local.getAbsolute()), File.GetLastAccessTime(local.getAbsolute()), File.GetCreationTime(local.getAbsolute()), true, File.GetAttributes(local.getAbsolute()), local.getAbsolute(), null, isAsync);
                                    changes.add(filesystemChange);
                                }
                                else
                                {
                                    Local originalPath = resolver.resolve(itempath);
                                    Log.info("Rename detected for {} - {} was renamed from {}", id, local, originalPath);
                                    FilesystemChange filesystemChange = new FilesystemChange(WatcherChangeTypes.Renamed, id, parentId, null, local.attributes().getSize(), File.GetLastWriteTime(local.getAbsolute()), File.GetLastWriteTime(local.getAbsolute()), File.GetLastAccessTime(local.getAbsolute()), File.GetCreationTime(local.getAbsolute()), true, File.GetAttributes(local.getAbsolute()), local.getAbsolute(), originalPath.getAbsolute(), isAsync);
                                    changes.add(filesystemChange);
                                }
                                return id;
                            }
                            else
                            {
                                // The path is already mapped. If the generated id has no path, or
                                // differs from the mapped id, the file was replaced and a Changed
                                // event is sent; otherwise nothing is queued. The previously
                                // mapped id is returned in both cases.
                                if (itempath == null || !string.Equals(existingId, id))
                                {
                                    Log.debug("File {} has been replaced - send changed event", local);
                                    FilesystemChange filesystemChange = new FilesystemChange(WatcherChangeTypes.Changed, id, parentId, null, local.attributes().getSize(), File.GetLastWriteTime(local.getAbsolute()), File.GetLastWriteTime(local.getAbsolute()), File.GetLastAccessTime(local.getAbsolute()), File.GetCreationTime(local.getAbsolute()), true, File.GetAttributes(local.getAbsolute()), local.getAbsolute(), null, isAsync);
                                    changes.add(filesystemChange);
                                }
                                else if(Log.isDebugEnabled())
                                {
                                    Log.debug("Skip event for {} - already existing", local);
                                }
                                return existingId;
                            }
                        }
                        else
                        {
                            // Any other failing HRESULT is only logged; no change is queued and
                            // the generated id is returned.
                            Log.error($"Failure {code} getting placeholder information for {local}");
                            return id;
                        }
                    }
                }

                // The placeholder's file id, converted to a bookmark, is the item identifier. If
                // it maps to no path, it is returned without queuing a change.
                string bookmark = NTFSLocalAliasResolver.ToBookmark(placeholder.FileId);
                Path path;
                try
                {
                    path = fileid.reverse(bookmark);
                }
                catch (NotfoundException)
                {
                    Log.warn("No mapping found for {} with id {}", file, bookmark);
                    return bookmark;
                }
                // If the mapped path differs from this child's path, the item arrived here by a
                // move or rename, so a Renamed change is queued with the old local path; otherwise
                // a Changed change is queued. Both use the file's last write time for the
                // modification and change times.
                if (!new SimplePathPredicate(file).test(path))
                {
                    // Folder rename through Explorer UI
                    Local originalPath = resolver.resolve(path);
                    Log.info("Rename detected for {} - {} was renamed from {}", bookmark, local, originalPath);
                    FilesystemChange filesystemChange = new FilesystemChange(WatcherChangeTypes.Renamed, bookmark, parentId, null, local.attributes().getSize(), File.GetLastWriteTime(local.getAbsolute()), File.GetLastWriteTime(local.getAbsolute()), File.GetLastAccessTime(local.getAbsolute()), File.GetCreationTime(local.getAbsolute()), true, File.GetAttributes(local.getAbsolute()), local.getAbsolute(), originalPath.getAbsolute(), isAsync);
                    changes.add(filesystemChange);
                }
                else
                {
                    Log.info("Changed item {} detected", local);
                    FilesystemChange filesystemChange = new FilesystemChange(WatcherChangeTypes.Changed, bookmark, parentId, null, local.attributes().getSize(), File.GetLastWriteTime(local.getAbsolute()), File.GetLastWriteTime(local.getAbsolute()), File.GetLastAccessTime(local.getAbsolute()), File.GetCreationTime(local.getAbsolute()), true, File.GetAttributes(local.getAbsolute()), local.getAbsolute(), null, isAsync);
                    changes.add(filesystemChange);
                }

                return bookmark;
            }
        }
        catch (global::System.Exception e)
        {
            Log.warn("Unable to process {} with error {}", local, e.Message);
        }

        // Reached for items without NeedsUpload and after an exception, so these items still claim
        // their path-derived identifier in index.
        return fileid.generateIdentifier(file);
    }
}
