/*
 * Removes local Cloud Files sync root folders in two ways: the folder of one bookmark on request,
 * or every GUID-named folder in the sync folder root whose id matches no bookmark. Both paths end
 * in the private Cleanup. Cleanup refuses a sync root whose provider is still connected, resets
 * permissions across the tree, and unregisters the root (and optionally its search scope) while
 * holding the shared Cloud Files API mutex. It then moves the folder to the trash. Only the
 * single-bookmark path also deletes metadata, and only after the trash step succeeded.
 */
namespace Ch.Renrinix.Mountainduck.Cloudfiles {
    using ch.cyberduck.core.preferences;

    using org.apache.logging.log4j;

    using System.Collections.Generic;
    using System.Security.AccessControl;

    using static System.IO.FileSystemAclExtensions;
    using static global::Windows.Storage.Provider.StorageProviderSyncRootManager;
    using static CfWrapper.CloudFiles;
    using CfWrapper;
    using ch.cyberduck.core;
    using ch.cyberduck.core.local;
    using ch.renrinix.mountainduck.sync.cache;
    using ch.renrinix.mountainduck.sync.metadata;

    public class CloudFilesLocalCacheCleanupService : LocalCacheCleanupService {
        static CloudFilesLocalCacheCleanupService() {
            // Static field initializers run before this body, so DefaultSecurity already exists
            // here. Leaving access rules unprotected means that applying this otherwise empty
            // descriptor lets items take the rules inherited from their parent.
            DefaultSecurity.SetAccessRuleProtection(false, true);
        }

        public static readonly DirectorySecurity DefaultSecurity = new DirectorySecurity();

        private static readonly Logger Log = LogManager.getLogger(typeof(CloudFilesLocalCacheCleanupService).FullName);

        public bool exists(Host bookmark) {
            return CloudFilesDirectoryFinder.Instance.find(bookmark).exists();
        }

        public void cleanup(BookmarkCollection bookmarks, LocalCacheCleanupService.Prompt callback) {
            try {
                // Only entries whose name parses as a GUID are visited. A failure in one folder is
                // logged and the loop moves on, while a failure listing the root ends the whole
                // pass.
                foreach (Local folder in CloudFilesDirectoryFinder.Instance.find().list(new SyncRootFilter())) {
                    try {
                        // The folder name doubles as the sync root id; true comes back only when
                        // the folder was actually trashed.
                        if (folder.isDirectory() && Cleanup(folder, folder.getName(), bookmarks, callback)) {
                            Log.warn($"Cleanup trashed {folder} after registered sync root enumeration.");
                        }
                    }
                    catch (System.Exception e) {
                        Log.warn("Failure cleaning {}", folder, e);
                    }
                }
            }
            catch (System.Exception e) {
                Log.warn("Failure listing SyncRoots", e);
            }
        }

        public void cleanup(Host bookmark, LocalCacheCleanupService.Prompt callback) {
            Local local = CloudFilesDirectoryFinder.Instance.find(bookmark);
            if (!local.exists()) {
                return;
            }

            if (!callback.confirm()) {
                return;
            }

            // Uses this host's search preference, whereas the orphan path reads the global one. A
            // false result (provider still connected or trash failed) keeps the metadata.
            if (!Cleanup(local, bookmark.getUuid(), bookmark.ToString(), HostPreferencesFactory.get(bookmark).getBoolean("fs.sync.search.enable"))) {
                return;
            }

            Log.warn($"Delete metadata for {bookmark}");
            new CloudFilesMetadataStorage(bookmark).destroy();
        }

        private class SyncRootFilter : Filter {
            public bool accept(object obj) {
                // Treats the listed object as a string name: a bookmark UUID passes, a name such
                // as desktop.ini does not.
                return System.Guid.TryParse((string)obj, out _);
            }

            java.util.regex.Pattern Filter.toPattern() {
                return Filter.__DefaultMethods.toPattern(this);
            }
        }

        private static bool CanCleanup(string id, BookmarkCollection collection, LocalCacheCleanupService.Prompt callback) {
            // A folder whose id still belongs to a bookmark is never offered; the prompt runs only
            // for orphans, once per folder.
            if (null != collection.lookup(id)) {
                return false;
            }

            return callback.confirm();
        }

        private static bool Cleanup(Local local, string id, BookmarkCollection collection, LocalCacheCleanupService.Prompt callback) {
            if (!CanCleanup(id, collection, callback)) {
                return false;
            }
            return Cleanup(local, id, "UUID " + id, PreferencesFactory.get().getBoolean("fs.sync.search.enable"));
        }

        private static bool Cleanup(Local syncRootLocal, string id, string context, bool unregisterSearch) {
            string localPath = syncRootLocal.getAbsolute();

            var failure = GetSyncRootProvider(localPath, out var info);
            // A readable status other than disconnected means a provider still serves this root,
            // so nothing is touched. If the status can't be read at all, cleanup goes ahead.
            if (failure == null &&
                info.ProviderStatus != CF_SYNC_PROVIDER_STATUS.CF_SYNC_PROVIDER_STATUS_DISCONNECTED) {
                Log.warn($"Skip cleanup as sync root {localPath} is in state {info.ProviderStatus}");
                return false;
            }

            if (failure != null) {
                Log.warn("Failure reading sync root information for " + localPath, failure);
            }

            try {
                RestorePermissions(syncRootLocal);
            }
            catch (System.Exception e) {
                Log.warn("Failure restoring permissions for " + localPath, e);
            }

            var locked = false;
            try {
                // Serialises this with other Cloud Files API calls that use
                // CloudFilesFilesystem.ApiMutex. locked stays false if WaitOne throws, so the
                // finally releases only a mutex actually held; releasing an unowned mutex throws.
                locked = CloudFilesFilesystem.ApiMutex.WaitOne();

                try {
                    Unregister(id);
                    Log.info("Sync root {} for {} successfully unregistered", localPath, context);
                }
                finally {
                    // Runs in finally so the search scope is removed even when Unregister throws.
                    // Its own failure is caught here, so any Unregister exception still reaches
                    // the outer catch.
                    if (unregisterSearch) {
                        try {
                            CloudFilesSearchManager.Unregister(localPath);
                        }
                        catch (System.Exception e) {
                            Log.warn("failure unregistering " + localPath + " from search manager", e);
                        }
                    }
                }
            }
            catch (System.Exception e) {
                Log.error("Failure unregistering sync root for " + context, e);
            }
            finally {
                if (locked) {
                    CloudFilesFilesystem.ApiMutex.ReleaseMutex();
                }
            }

            Log.warn("Trash cache " + localPath + " for " + context);

            try {
                // Unregister failures above are only logged, so the folder is trashed regardless;
                // only a trash failure yields false.
                LocalTrashFactory.get().trash(syncRootLocal);
                return true;
            }
            catch (System.Exception e) {
                Log.error("Move " + localPath + " to trash", e);
                return false;
            }
        }

        private static void RestorePermissions(Local path) {
            void ApplySecurity(Local local) {
                try {
                    DefaultSecurity.SetAccessControl(local, AccessControlSections.Access);
                }
                catch (System.Exception e) {
                    Log.warn("Setting Access Control " + local.getAbsolute(), e);
                }
            }


            // Breadth-first walk using the linked list as a FIFO queue: each directory gets
            // DefaultSecurity, its files are reset at once and its subdirectories queued. A
            // directory that can't be listed keeps its own reset, but its children are skipped.
            LinkedList<Local> directoryList = new LinkedList<Local>();
            directoryList.AddLast(path);
            while (directoryList.Count > 0) {
                LinkedListNode<Local> currentNode = directoryList.First;
                directoryList.Remove(currentNode);
                path = currentNode.Value;
                ApplySecurity(path);
                try {
                    foreach (Local d in path.list()) {
                        if (d.isDirectory()) {
                            directoryList.AddLast(d);
                            continue;
                        }

                        ApplySecurity(d);
                    }
                }
                catch (System.Exception e) {
                    Log.warn("Listing Path " + path.getAbsolute(), e);
                }
            }
        }
    }
}
