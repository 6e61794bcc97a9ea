/*
 * Mirrors a remote file tree into a Windows Cloud Files sync root by answering cache callbacks. To
 * map a remote Path to its local placeholder, the code first looks up an id with the fileid
 * mapper, or uses the path's alias if it has one. It then turns that id into a local file with the
 * alias resolver, and falls back to the container-relative path resolver when no local file is
 * found. Placeholder creation, materialize, truncate, rename and delete each drive the cf wrapper
 * and also write marker keys into the metadata store. Those keys are cf_pending_cache_hydration,
 * placeholder, cf_remote_rename and cf_remote_delete. Changes are recorded in the working set
 * under the parent's id, and attribute changes go through the delayed submitter.
 */
using System.Buffers;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Storage.Streams;
using Windows.Win32.Storage.FileSystem;
using CfWrapper;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.transfer;
using ch.cyberduck.core.serializer;
using ch.cyberduck.ui.browser;
using ch.renrinix.mountainduck.exception;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.fs.buffer;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.metadata;
using ch.renrinix.mountainduck.sync.option;
using com.dd.plist;
using Microsoft.Win32.SafeHandles;
using org.apache.logging.log4j;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using DateTimeFactory = Ch.Renrinix.Mountainduck.Core.System.DateTimeFactory;
using FileEx = System.IO.FileEx;
using DirectoryEx = System.IO.DirectoryEx;
using File = System.IO.File;
using Date = Ch.Cyberduck.Core.Date;
using Ch.Renrinix.Mountainduck.Core.Fs;
using Ch.Renrinix.Mountainduck.Windows.Core.Security;
using java.util;
using Attributes = ch.cyberduck.core.Attributes;
using Path = ch.cyberduck.core.Path;

namespace Ch.Renrinix.Mountainduck.Cloudfiles
{
    public class CloudFilesCacheCallbacks : CacheCallbacks, CacheRenameCallback, CacheInvalidateCallback,
        CacheTruncateCallback, CacheFindCallback, CacheAddCallback, CacheAttributesCallback, CachePlaceholderCallback,
        CacheDeleteCallback
    {
        private static readonly Logger Log = LogManager.getLogger(typeof(CloudFilesCacheCallbacks).FullName);

        /// <summary>
        /// Read once when the type is first used; it sets the requested size of the pooled buffer
        /// used for each chunk in materialize.
        /// </summary>
        private static readonly int TransferBufferSize =
            PreferencesFactory.get().getInteger("cfapi.transfer.buffersize");

        private readonly LocalAliasResolver alias;
        private readonly Host bookmark;
        private readonly CfWrapper.CloudFiles cf;
        private readonly FileidMapper fileid;
        private readonly CloudFilesFilesystem fs;
        private readonly IMountIconService iconService;
        private readonly MetadataService metadata;
        /// <summary>
        /// Used by SetItemHidden: any item this filter rejects gets the Windows Hidden attribute.
        /// </summary>
        private readonly DefaultBrowserFilter hiddenFilter = new DefaultBrowserFilter();
        private readonly MountResolver resolver;
        private readonly ICloudFilesDirectoryFinder syncRootFinder;
        private readonly DelayedSubmitter update;
        private readonly WorkingSet workingset;

        public CloudFilesCacheCallbacks(CloudFilesFilesystem fs, Host bookmark, CfWrapper.CloudFiles cf, MountResolver resolver,
            MetadataService metadata,
            FileidMapper fileid, IMountIconService iconService, WorkingSet workingset,
            ICloudFilesDirectoryFinder syncRootFinder,
            DelayedSubmitter update, LocalAliasResolver alias)
        {
            this.fs = fs;
            this.bookmark = bookmark;
            this.cf = cf;
            this.resolver = resolver;
            this.metadata = metadata;
            this.fileid = fileid;
            this.iconService = iconService;
            this.workingset = workingset;
            this.syncRootFinder = syncRootFinder;
            this.update = update;
            this.alias = alias;
        }

        /// <summary>
        /// Resolves through ResolveByFileId, so a path with no id may be checked at its fallback
        /// location. Either way it throws NotfoundException when nothing exists on disk there.
        /// </summary>
        public Local find(Path path)
        {
            var local = ResolveByFileId(path);
            if (!local.exists()) throw new NotfoundException(path.getAbsolute());
            return local;
        }

        public List list(Path directory, int skip, int limit)
        {
            return CacheFindCallback.__DefaultMethods.list(this, directory, skip, limit);
        }

        /// <summary>
        /// Lists children from the local disk rather than from the server. A non-directory yields
        /// an empty list, and a missing local directory throws NotfoundException. Each child is
        /// paired with a remote path found through its alias id.
        /// </summary>
        public List list(Path directory)
        {
            List list = new ArrayList();
            if (!directory.isDirectory()) return list;
            Local local = ResolveByFileId(directory);
            if (!local.exists())
                throw new NotfoundException(directory.getAbsolute());

            // This local variable hides the resolver field; it turns a local child back into a
            // remote Path and is only used when the id has no mapped path.
            CloudFilesPathResolver resolver = new CloudFilesPathResolver(fs.getOperations());

            foreach (var obj in local.list())
            {
                var child = obj as Local;
                var id = alias.create(child);

                // Children for which no alias id can be created are left out of the result.
                if (string.IsNullOrEmpty(id))
                {
                    Log.warn($"Unable to resolve id {child}");
                    continue;
                }

                Path remote;
                try
                {
                    remote = fileid.reverse(id);
                }
                catch (NotfoundException)
                {
                    Log.warn($"Unable to resolve path for id {id} and {child}");
                    // Provide fallback that does not require the workdir (especially #getAttributes), which might be blocked by the first call to CacheCallbacks#getAttributes(Path)
                    remote = resolver.resolve(child).setAlias(id);
                }

                list.add(new TransferItem(remote, child));
            }

            return list;
        }

        /// <summary>
        /// Copies a downloaded temp file into the placeholder at destination through a Cloud Files
        /// transfer context. The pending-hydration marker is written first and removed in the
        /// finally block. The temp file is deleted whether the copy succeeds or fails.
        /// </summary>
        public void materialize(Path file, Local temp, Local destination)
        {
            Log.debug("Transfer data from {} to {}", temp, destination);
            try
            {
                // An empty temp file means no data was fetched; the platform is asked to hydrate
                // instead, so the data arrives through the FetchData callback. The finally block
                // still runs on this early return.
                if (temp.attributes().getSize() == 0)
                {
                    Log.debug("Hydrate {} via FetchData callback", destination);

                    cf.Hydrate(destination.getAbsolute());
                    return;
                }

                // Writing 0 bytes would also trigger FetchData
                metadata.write(fileid.get(file), MetadataStorage.Key.cf_pending_cache_hydration,
                    new NSDictionary());

                if (fs.IsFullyHydrated(destination))
                    // Writing directly to destination would trigger FetchData callback
                    cf.Dehydrate(destination.getAbsolute());

                // Sets the placeholder's size to the temp file's length and clears its in-sync
                // flag before any data is sent.
                cf.UpdatePlaceholder(destination.getAbsolute(),
                    temp.attributes().getSize(), null, null, null, null, null, null,
                    UpdateFlags.CF_UPDATE_FLAG_CLEAR_IN_SYNC, null, out var _);

                using (var transferContext = cf.GetTransferContext(destination.getAbsolute()))
                {
                    // The rented array can be longer than requested, and Read fills up to its full
                    // length. Example: with a buffer size of 65536 and a temp file of 1000 bytes,
                    // 1000 bytes are requested and read in one pass, then sent at offset 0.
                    var bufferRaw = ArrayPool<byte>.Shared.Rent(
                        (int)System.Math.Min(TransferBufferSize, temp.attributes().getSize()));
                    try
                    {
                        using (var stream = File.OpenRead(temp.getAbsolute()))
                        {
                            // The wrapped buffer spans the whole array; TransferData is told how
                            // many bytes are valid through bytesRead.
                            var buffer = bufferRaw.AsBuffer();
                            int bytesRead;
                            long completedInBytes = 0;
                            while ((bytesRead = stream.Read(bufferRaw, 0, bufferRaw.Length)) > 0)
                            {
                                // completedInBytes is the file offset of this chunk, so chunks
                                // land one after another in the order they are read.
                                cf.TransferData(transferContext, completedInBytes, bytesRead, buffer);
                                completedInBytes += bytesRead;
                            }
                        }
                    }
                    finally
                    {
                        ArrayPool<byte>.Shared.Return(bufferRaw);
                    }
                }

                Log.debug("Completed data transfer from {} to {}", temp, destination);

                // Marked in sync only after every chunk has been transferred.
                cf.SetInSyncState(
                    destination.getAbsolute(),
                    InSyncState.CF_IN_SYNC_STATE_IN_SYNC,
                    SetInSyncFlags.CF_SET_IN_SYNC_FLAG_NONE,
                    null);
            }
            catch (Exception e)
            {
                Log.error("Failure transferring data from {} to {}", temp, destination, e);
                // Any failure is converted to a background exception tagged with the operation
                // name, after the finally block has cleaned up.
                throw CloudFilesExceptionHandler.ToBackground(e, "materialize");
            }
            finally
            {
                // Runs on every path, including the zero-size hydrate branch and failures.
                metadata.delete(fileid.get(file), MetadataStorage.Key.cf_pending_cache_hydration);
                temp.delete();
            }
        }

        public void materialize(Path file, MarkerBuffer buffer, Local destination)
        {
            CacheAddCallback.__DefaultMethods.materialize(this, file, buffer, destination);
        }

        public Set delete(Path path)
        {
            return CacheDeleteCallback.__DefaultMethods.delete(this, path);
        }

        /// <summary>
        /// When the local item is already gone, returns an empty set and leaves the id mapping and
        /// metadata as they are.
        /// </summary>
        public Set delete(long timestamp, Path path)
        {
            var local = ResolveByFileId(path);
            if (!local.exists())
            {
                Log.warn("Ignore deleting {} no longer found in SyncRoot", local);
                return Collections.emptySet();
            }

            try
            {
                // Applies the sync root group ACL before deleting; a failure here is only logged
                // and deletion goes on.
                FileSystemAclExtensions.SetAccessControl(CloudFilesDirectoryFinder.GroupSecurity, local, AccessControlSections.Access);
            }
            catch (System.Exception e)
            {
                Log.warn($"Apply SyncRoot security to \"{local}\"", e);
            }

            // Must run before the files are removed: _delete lists children from disk through
            // list(Path), which throws NotfoundException once the directory no longer exists.
            var keys = _delete(path);
            if (local.isDirectory())
            {
                // Recursive delete, because the directory may still hold its children.
                DirectoryEx.Delete(local.getAbsolute(), true);
                return keys;
            }

            FileEx.Delete(local.getAbsolute());
            return keys;
        }

        /// <summary>
        /// Creates one placeholder for file inside its local parent directory. It then assigns an
        /// id, writes the placeholder marker and attributes, and sets the pin state to inherit.
        /// Returns true when it succeeds, and also when the placeholder already exists.
        /// </summary>
        public bool placeholder(Path file, PathAttributes attributes)
        {
            Local local = resolver.resolve(file);
            Log.debug("Add placeholder for file {} with attributes {} as {}", file, attributes, local);

            CreatePlaceholdersContext ctx = null;
            try
            {
                try
                {
                    ctx = cf.CreatePlaceholders(local.getParent().getAbsolute());
                }
                catch (System.Exception e)
                {
                    throw CloudFilesExceptionHandler.ToBackground(e, "placeholder");
                }

                // Every placeholder gets the same file identity blob, the UTF-8 bytes of "-".
                var fileIdentity = global::Windows.Security.Cryptography.CryptographicBuffer.ConvertStringToBinary(
                    "-", global::Windows.Security.Cryptography.BinaryStringEncoding.Utf8);
                var info = new CreatePlaceholderInfo
                {
                    FileName = local.getDisplayName(),
                    Flags = PlaceholderCreateFlags.CF_PLACEHOLDER_CREATE_FLAG_MARK_IN_SYNC,
                    CreationTime = DateTimeFactory.FromJavaMilliseconds(attributes.getCreationDate()),
                    ChangeTime = DateTimeFactory.FromJavaMilliseconds(attributes.getModificationDate()),
                    LastWriteTime = DateTimeFactory.FromJavaMilliseconds(attributes.getModificationDate()),
                    AccessTime = DateTimeFactory.FromJavaMilliseconds(attributes.getAccessedDate())
                };

                if (file.isDirectory())
                {
                    // Directories included by selective sync are flagged as fully populated, so
                    // the platform does not ask for their contents on demand.
                    if (new SelectiveSyncOption(fs.getOperations(), fs.getMetadataService()).include(file))
                        // This flag indicates that the sync provider has fully populated the contents of the directory with placeholders.
                        info.Flags |= PlaceholderCreateFlags.CF_PLACEHOLDER_CREATE_FLAG_DISABLE_ON_DEMAND_POPULATION;

                    ctx.AddDirectory(info, fileIdentity);
                }
                else
                {
                    ctx.AddFile(info, attributes.getSize(), fileIdentity);
                }

                // A FileAlreadyExistsException coming out of the converted exception returns true
                // early. That skips the id, metadata, attribute and pin-state steps below, and
                // those are skipped only in this case.
                try
                {
                    try
                    {
                        ctx.Execute();
                    }
                    catch (System.Exception e)
                    {
                        throw CloudFilesExceptionHandler.ToBackground(e, "placeholder");
                    }
                }
                catch (FileAlreadyExistsException)
                {
                    Log.warn($"Placeholder for {file} already exists");
                    return true;
                }
            }
            finally
            {
                // Disposed on every path, including an early return.
                ctx?.Dispose();
                // KeepAlive keeps ctx reachable until after Dispose, so it is not collected while
                // the native call still uses it.
                GC.KeepAlive(ctx);
            }

            // Reached only when the placeholder was newly created.
            var objectId = fileid.updateOrCreate(file);
            metadata.write(objectId, MetadataStorage.Key.placeholder, new NSDictionary());
            SetFileAttributes(file, local, attributes);
            try
            {
                cf.SetPinState(local.getAbsolute(), PinState.CF_PIN_STATE_INHERIT, SetPinFlags.CF_SET_PIN_FLAG_NONE);
            }
            catch (System.Exception e)
            {
                throw CloudFilesExceptionHandler.ToBackground(e, "placeholder");
            }

            return true;
        }

        /// <summary>
        /// Returns true when no attributes were stored, or the stored ones differ from attributes,
        /// and the new ones were applied; returns false when they are equal. Any exception is
        /// converted to a background exception.
        /// </summary>
        public bool setattr(Path file, PathAttributes attributes, bool deletelocalonly)
        {
            Log.debug("setattr for {} with attributes {} and prune flag {}", file, attributes, deletelocalonly);
            try
            {
                var objectId = fileid.get(file.withAttributes(attributes));
                // When deletelocalonly is set, stored creation and modification date overrides are
                // removed, but only for dates the new attributes carry; -1 means not set.
                if (deletelocalonly)
                {
                    if (-1 != attributes.getCreationDate() && null != metadata.read(objectId, MetadataStorage.Key.creationdate))
                    {
                        Log.warn("Reset creation date {} for {}", MetadataStorage.Key.creationdate.toTimestamp(metadata.read(objectId, MetadataStorage.Key.creationdate)), file);
                        metadata.delete(objectId, MetadataStorage.Key.creationdate);
                    }
                    if (-1 != attributes.getModificationDate() && null != metadata.read(objectId, MetadataStorage.Key.modificationdate))
                    {
                        Log.warn("Reset modification date {} for {}", MetadataStorage.Key.modificationdate.toTimestamp(metadata.read(objectId, MetadataStorage.Key.modificationdate)), file);
                        metadata.delete(objectId, MetadataStorage.Key.modificationdate);
                    }
                }

                var dict = metadata.read(objectId, MetadataStorage.Key.metadata);
                // Compares the stored serialized attributes with the new ones, so writing
                // unchanged attributes is a no-op.
                if (null == dict ||
                    !new PathAttributesDictionary().deserialize(dict).Equals(attributes))
                {
                    var local = alias.resolve(file);
                    if (null == local)
                    {
                        Log.warn($"Failure resolving {file}");
                        throw new NotfoundException(file.getAbsolute());
                    }

                    SetFileAttributes(file, local, attributes);
                    // Only in this mode is a placeholder update queued. Queued updates go through
                    // the delayed submitter under the path's cache reference.
                    if (deletelocalonly)
                    {
                        // Throttle updates when applying changes.
                        var failure = CfWrapper.CloudFiles.GetPlaceholderBasic(local.getAbsolute(), out var placeholder);
                        // A null result means the native call succeeded, so the item is a
                        // placeholder.
                        if (failure == null)
                        {
                            // We cannot apply changes that are not placeholders, e.g. local files.
                            update.submit(new FilesystemCacheReference(file),
                                new UpdatePlaceholderDelayedSubmitter.PathAndAttributes(file, attributes), true);
                        }
                        else
                        {
                            Log.warn($"Unable to update {local} as it is not a placeholder");
                        }
                    }

                    return true;
                }

                Log.warn($"Skip updating metadata for {file}");
                return false;
            }
            catch (Exception e)
            {
                throw CloudFilesExceptionHandler.ToBackground(e, "setattr");
            }
        }

        /// <summary>
        /// Starts from the stored serialized attributes, or defaults when none are stored. It then
        /// overwrites size and creation, modification and access dates with live values read from
        /// the local file handle.
        /// </summary>
        public PathAttributes getattr(Path file)
        {
            var objectId = (string)fileid.get(file);
            PathAttributes attributes;
            var dict = metadata.read(objectId, MetadataStorage.Key.metadata);
            if (null == dict)
            {
                attributes = new DefaultPathAttributes();
            }
            else
            {
                attributes = new PathAttributesDictionary().deserialize(dict);
            }

            // The local file is resolved straight from the id, with no fallback path; it throws
            // NotfoundException when nothing is found.
            var local = alias.resolve(objectId);
            if (null == local)
            {
                Log.warn("Failed to resolve local path for id {} and file {}", objectId, file);
                throw new NotfoundException(file.getAbsolute());
            }

            FILE_BASIC_INFO basicInfo;
            FILE_STANDARD_INFO info;
            SafeFileHandle handle = null;
            try
            {
                try
                {
                    // Opens only for attribute reads with full sharing, so other handles are not
                    // blocked. BackupSemantics lets the same call open directories.
                    handle = PathEx.CreateFile(local, FileAccessEx.ReadAttributes | FileAccessEx.ReadExtendedAttributes,
                        FileShare.ReadWrite | FileShare.Delete,
                        FileMode.Open, FileAttributesEx.BackupSemantics);
                }
                catch (System.Exception e)
                {
                    Log.error($"Invalid handle for {local}", e);
                    throw new NotfoundException(local.getAbsolute());
                }

                unsafe
                {
                    global::Windows.Win32.CorePInvoke.GetFileInformationByHandleEx(handle, FILE_INFO_BY_HANDLE_CLASS.FileBasicInfo, &basicInfo,
                        (uint)Marshal.SizeOf<FILE_BASIC_INFO>());
                    global::Windows.Win32.CorePInvoke.GetFileInformationByHandleEx(handle, FILE_INFO_BY_HANDLE_CLASS.FileStandardInfo, &info,
                        (uint)Marshal.SizeOf<FILE_STANDARD_INFO>());

                    // The Windows FILETIME values are converted to DateTime and then to Java epoch
                    // milliseconds; the size comes from EndOfFile.
                    attributes.setSize(info.EndOfFile)
                        .setModificationDate(
                            Date.UserDefaultsDateFormatter.ConvertDateTimeToJavaMilliseconds(
                                DateTime.FromFileTime(basicInfo.LastWriteTime)))
                        .setCreationDate(
                            Date.UserDefaultsDateFormatter.ConvertDateTimeToJavaMilliseconds(
                                DateTime.FromFileTime(basicInfo.CreationTime)))
                        .setAccessedDate(
                            Date.UserDefaultsDateFormatter.ConvertDateTimeToJavaMilliseconds(
                                DateTime.FromFileTime(basicInfo.LastAccessTime)));

                    return attributes;
                }
            }
            finally
            {
                // The handle is released on every path, including the return inside the unsafe
                // block.
                handle?.Dispose();
            }
        }

        /// <summary>
        /// Drops local content by dehydrating the placeholder, marks it in sync, records a changed
        /// entry in the working set, then rewrites the placeholder marker.
        /// </summary>
        public void truncate(Path file)
        {
            var objectId = (string)fileid.get(file);
            var local = alias.resolve(objectId);
            if (null == local)
            {
                Log.warn("Failed to resolve local path for id {} for file {}", objectId, file);
                throw new NotfoundException(file.getAbsolute());
            }

            try
            {
                cf.UpdatePlaceholder(local.getAbsolute(), null, null, null, null, null, null,
                    null, UpdateFlags.CF_UPDATE_FLAG_DEHYDRATE, null, out long _);
                cf.SetInSyncState(
                    local.getAbsolute(),
                    InSyncState.CF_IN_SYNC_STATE_IN_SYNC,
                    SetInSyncFlags.CF_SET_IN_SYNC_FLAG_NONE,
                    null);
            }
            catch (System.Exception e)
            {
                throw CloudFilesExceptionHandler.ToBackground(e, "truncate");
            }

            invalidate(file, ReloadService.Change.changed);
            metadata.write(objectId, MetadataStorage.Key.placeholder, new NSDictionary());
        }

        public void invalidate(Path file)
        {
            CacheInvalidateCallback.__DefaultMethods.invalidate(this, file);
        }

        /// <summary>
        /// Records the change in the working set under the parent's id. The root has no parent, so
        /// nothing is recorded for it, although an id is still created for it.
        /// </summary>
        public void invalidate(Path file, ReloadService.Change change)
        {
            Log.debug("Invalidate {} with change {}", file, change);
            var itemIdentifier = (string)fileid.getOrCreate(file);

            if (!file.isRoot())
            {
                var parentIdentifier = (string)fileid.getOrCreate(file.getParent());
                if (parentIdentifier != null)
                {
                    workingset.write(parentIdentifier, itemIdentifier, change);
                }
            }
        }

        /// <summary>
        /// Swaps the id from file to target, marks a remote rename, moves the local item, then
        /// marks it in sync. Returns whether the destination exists after the move.
        /// </summary>
        public bool rename(Path file, Path target)
        {
            var local = ResolveByFileId(file);
            var destination = resolver.resolve(target);
            if (Log.isDebugEnabled())
            {
                Log.debug("Rename file {} {}", local, destination);
            }

            // The swap comes first so the rename marker is stored under the id that now belongs to
            // target.
            var objectId = fileid.swap(file, target);
            metadata.write(objectId, MetadataStorage.Key.cf_remote_rename,
                new NSDictionary());

            local.rename(destination);

            cf.SetInSyncState(
                local.getAbsolute(),
                InSyncState.CF_IN_SYNC_STATE_IN_SYNC,
                SetInSyncFlags.CF_SET_IN_SYNC_FLAG_NONE,
                null);

            return destination.exists();
        }

        /// <summary>
        /// Walks the local tree depth first. It marks each item with cf_remote_delete and removes
        /// its id mapping after its children are done. Returns every remote path handled, including
        /// path itself.
        /// </summary>
        private Set _delete(Path path)
        {
            var identifier = fileid.getOrCreate(path);

            // Makes sure the parent also has an id.
            fileid.getOrCreate(path.getParent());

            metadata.write(identifier, MetadataStorage.Key.cf_remote_delete, new NSDictionary());

            if (Log.isDebugEnabled())
            {
                Log.debug("Delete {} with item identifier {}", path, identifier);
            }

            var keys = new HashSet();

            var children = list(path).GetEnumerator();
            while (children.MoveNext())
            {
                var item = (TransferItem)children.Current;
                // Listed children whose remote path is not under path are logged and skipped,
                // along with their subtrees.
                if (!item.remote.isChild(path))
                {
                    Log.error("Invalid child {} for parent {}", item.remote, path);
                    continue;
                }

                try
                {
                    if (item.local?.exists() ?? false)
                    {
                        // Failures to reset the child's ACL are ignored so the walk can go on.
                        FileSystemAclExtensions.SetAccessControl(CloudFilesLocalCacheCleanupService.DefaultSecurity, item.local, AccessControlSections.Access);
                    }
                }
                catch (System.Exception)
                {
                }

                keys.addAll(_delete(item.remote));
            }

            keys.add(path);

            Log.debug("Delete cached contents for {}", identifier);
            fileid.remove(path);

            return keys;
        }

        /// <summary>
        /// Applies the Hidden attribute, display name and vault badge to the local item. It then
        /// stores the type, the serialized attributes and a UTC timestamp, and persists an ACL
        /// translated from the attributes.
        /// </summary>
        private void SetFileAttributes(Path file, Local local, PathAttributes attributes)
        {
            SetItemHidden(file, local);
            SetDisplayName(file, local);
            SetCryptomatorBadge(file, local);

            var objectId = fileid.get(file);
            metadata.write(objectId, MetadataStorage.Key.type,
                MetadataStorage.Key.type.toDictionary(file.getType()));
            metadata.write(objectId, MetadataStorage.Key.metadata,
                (NSDictionary)attributes.serialize(SerializerFactory.get()));

            // Persist UTC timestamp
            metadata.write(objectId, MetadataStorage.Key.timestamp,
                MetadataStorage.Key.timestamp.toDictionary());

            FileSystemAclExtensions.PersistUnsafe(WindowsAcl.Translate(file.withAttributes(attributes), fs), local);
        }

        /// <summary>
        /// For a file, the only action is to badge its parent folder when the file is named like
        /// the vault masterkey file. For a directory, the mountpoint is never badged. A directory
        /// not in the vault registry is badged only when its masterkey file's sync state is not
        /// remote.
        /// </summary>
        private void SetCryptomatorBadge(Path file, Local local)
        {
            if (file.isFile())
            {
                if (string.Equals(HostPreferencesFactory.get(bookmark).getProperty("cryptomator.vault.masterkey.filename"),
                        file.getName()))
                {
                    SetCryptomatorBadge(file.getParent(), local.getParent());
                }

                return;
            }

            if (local.equals(fs.getMountpoint()))
                return;

            if (!fs.getVaultRegistry().contains(file, false))
            {
                string filename = HostPreferencesFactory.get(bookmark).getProperty("cryptomator.vault.masterkey.filename");
                if (FileStatusService.SyncState.remote.Equals(fs.getStatus(new Path(file, filename, EnumSet.of(AbstractPath.Type.file))).getState()))
                    return;

                Log.debug("Found vault key file {} in {}", filename, file);
            }

            var icon = iconService.CopyIconProperty("nativity.contextmenu.icon.cryptomator.path");
            // A missing icon property stops the badge and is only logged.
            if (string.IsNullOrWhiteSpace(icon))
            {
                Log.warn("Icon " + icon + " not found");
                return;
            }

            CloudFilesUtils.SetFolderBadge(cf, syncRootFinder, local, icon);
        }

        /// <summary>
        /// Sets a display name only when one is present and differs from the path name.
        /// </summary>
        private void SetDisplayName(Path file, Local local)
        {
            if (!string.IsNullOrEmpty(file.attributes().getDisplayname())
                && !string.Equals(file.getName(), file.attributes().getDisplayname()))
            {
                CloudFilesUtils.SetDisplayName(cf, syncRootFinder, bookmark, local,
                    file.attributes().getDisplayname());
            }
        }

        /// <summary>
        /// Only adds Hidden for rejected items; it never clears an existing Hidden flag.
        /// </summary>
        private void SetItemHidden(Path file, Local local)
        {
            string path = local.getAbsolute();
            FileAttributes attributes = System.IO.File.GetAttributes(path);
            if (!hiddenFilter.accept(file))
            {
                File.SetAttributes(path, attributes | FileAttributes.Hidden);
            }
        }

        /// <summary>
        /// An alias already on the path takes precedence over the fileid mapping. When the id
        /// resolves to nothing, the container-relative remote path is used, and that local file may
        /// not exist.
        /// </summary>
        private Local ResolveByFileId(Path path)
        {
            var identifier = (string)(string.IsNullOrEmpty(path.getAlias()) ? fileid.get(path) : path.getAlias());
            var local = alias.resolve(identifier);
            if (null == local)
            {
                Log.warn("Failure resolving id {} for {}", identifier, path);
                // Fallback to container relative remote file path
                return resolver.resolve(path);
            }

            return local;
        }
    }
}
