/*
 * Handles delayed truncation of cached file content. Each pending file id is stored under the
 * cf_pending_cache_truncate metadata key of the working directory, so pending work survives until
 * the submitter is opened again. open maps the stored ids back to paths and resubmits them, and
 * stale ids are discarded. submit writes the id before it schedules the path with the base
 * submitter, and remove clears the id before it removes the base entry. When a path fires, the
 * nested callback checks the local alias, the file's existence and its cloud placeholder state
 * before calling the truncate callback. It reports true to finish or false to retry.
 */
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.metadata;
using CfWrapper;
using com.dd.plist;
using org.apache.logging.log4j;
using java.lang;
using java.util;
using global::Windows.Win32.Foundation;
using Path = ch.cyberduck.core.Path;

namespace Ch.Renrinix.Mountainduck.Cloudfiles
{
    public partial class CacheTruncateDelayedSubmitter : DelayedSubmitter
    {
        private static readonly Logger Log = LogManager.getLogger(typeof(CacheTruncateDelayedSubmitter).FullName);
        private WorkdirRetrieval workdir;
        private MetadataService metadata;
        private FileidMapper fileid;

        /// <summary>
        /// Chains to another constructor of this partial class and passes the cfapi.cache.expiry.ms
        /// preference as the delay.
        /// </summary>
        public CacheTruncateDelayedSubmitter(CacheTruncateCallback callback, WorkdirRetrieval workdir,
            MetadataService metadata, FileidMapper fileid, ch.renrinix.mountainduck.service.LocalAliasResolver alias) : this(callback, workdir,
            metadata, fileid, alias, PreferencesFactory.get().getInteger("cfapi.cache.expiry.ms"))
        {
        }

        public override void open()
        {
            // The base is opened before the stored ids are replayed through submit.
            base.open();
            string[] fileIds =
                ch.renrinix.mountainduck.sync.metadata.MetadataStorage.wrap(metadata.read(workdir.getWorkdir(),
                    ch.renrinix.mountainduck.sync.metadata.MetadataStorage.Key.cf_pending_cache_truncate)).allKeys();
            Log.debug("Submit {} pending cache truncate operations", fileIds.Length);
            foreach (var id in fileIds)
            {
                try
                {
                    // An id that no longer maps to a path raises NotfoundException; the catch then
                    // deletes that id from storage, so it is not replayed again.
                    Path path = fileid.reverse(id);
                    submit(new FilesystemCacheReference(path), path);
                }
                catch (NotfoundException ignored)
                {
                    Set identifiers = new HashSet();
                    identifiers.add(id);
                    metadata.update(workdir.getWorkdir(),
                        ch.renrinix.mountainduck.sync.metadata.MetadataStorage.Key.cf_pending_cache_truncate,
                        new NSDictionary(), identifiers);
                }
            }
        }

        public override void submit(object file, object operation, bool repeat)
        {
            // Uses timestamp 0 and a delay from the cfapi.cache.retry.ms preference in place of
            // the caller's timing.
            submit(file, operation, java.lang.Long.valueOf(0L), java.lang.Long.valueOf(PreferencesFactory.get().getLong("cfapi.cache.retry.ms")), repeat);
        }

        public override void submit(object reference, object p, java.lang.Long timestamp, java.lang.Long delay, bool repeat)
        {
            // When the base already contains this reference, the method returns early without
            // writing a record or scheduling the path a second time.
            if (contains(reference))
            {
                Log.warn("Skip submitting {}", p);
                return;
            }

            // Store pending truncate to db. This information is used when we're waiting for the cache to become
            // available.
            ch.cyberduck.core.Path truncatePath = p as ch.cyberduck.core.Path;
            Log.debug("Submit {} with delay {}", truncatePath, delay);
            string identifier;
            // Without a file id the path cannot be keyed in storage, so it is dropped without
            // being recorded or scheduled.
            try
            {
                identifier = (string)fileid.get(truncatePath);
            }
            catch (NotfoundException ignored)
            {
                Log.warn($"Unable to resolve path for {truncatePath}");
                return;
            }

            // Stores the id mapped to an empty dictionary; the empty set removes nothing. The
            // record is written before base.submit, so it exists before the path is scheduled.
            NSDictionary dict = new NSDictionary();
            dict.put(identifier, new NSDictionary());
            metadata.update(workdir.getWorkdir(),
                ch.renrinix.mountainduck.sync.metadata.MetadataStorage.Key.cf_pending_cache_truncate, dict,
                Collections.EMPTY_SET);

            // Continue with submit
            base.submit(reference, truncatePath, timestamp, delay, repeat);
        }

        public override void remove(object reference)
        {
            // Casting to FilesystemCacheReference is required to reach the path. An unresolvable
            // id makes the method return before base.remove, leaving the base entry scheduled.
            Path file = ((FilesystemCacheReference)reference).getFile();

            // Remove pending truncate
            Set identifiers = new HashSet();
            string fileId;
            try
            {
                fileId = (string)fileid.get(file);
            }
            catch (NotfoundException ignored)
            {
                Log.warn($"Unable to resolve path for {file}");
                return;
            }
            identifiers.add(fileId);
            metadata.update(workdir.getWorkdir(), ch.renrinix.mountainduck.sync.metadata.MetadataStorage.Key.cf_pending_cache_truncate, new NSDictionary(), identifiers);

            // Continue with remove
            base.remove(reference);
        }

        /// <summary>
        /// Per-path action for delayed truncation. Returning true ends the operation, and returning
        /// false asks the base for a retry.
        /// </summary>
        private class SubmitterCacheTruncateCallback : DelayedSubmitter.Callback
        {
            private static readonly Logger Log = LogManager.getLogger(typeof(SubmitterCacheTruncateCallback).FullName);
            private CacheTruncateCallback cacheCallback;
            private MetadataService metadata;
            private WorkdirRetrieval workdir;
            private ch.renrinix.mountainduck.service.LocalAliasResolver alias;
            private FileidMapper fileid;

            public SubmitterCacheTruncateCallback(CacheTruncateCallback cacheCallback, MetadataService metadata,
                WorkdirRetrieval workdir, ch.renrinix.mountainduck.service.LocalAliasResolver alias, FileidMapper fileid)
            {
                this.cacheCallback = cacheCallback;
                this.metadata = metadata;
                this.workdir = workdir;
                this.alias = alias;
                this.fileid = fileid;
            }

            public bool invoke(object p)
            {
                Path file = p as Path;
                Local local = alias.resolve(file);
                // With no local alias, or no local file, there is nothing to truncate, so the
                // pending record is cleared and the operation is treated as finished.
                if (null == local)
                {
                    Log.warn($"Failure resolving {file}");
                    // Remove from pending
                    Remove(file);
                    // Finished
                    return true;
                }

                if (!local.exists())
                {
                    Log.warn($"File {local} does not exist anymore");
                    // Remove from pending
                    Remove(file);
                    // Finished
                    return true;
                }

                {
                    // The ?.HResult access leaves result empty when the call returns null, and the
                    // check is then skipped. Only a failed HRESULT equal to E_NOT_A_CLOUD_FILE
                    // ends the operation here; any other code falls through to the truncate
                    // attempt.
                    var result = CloudFiles.GetPlaceholderStandard(local.getAbsolute(), out PlaceholderInfo info)?.HResult;
                    if (result.HasValue)
                    {
                        HRESULT hr = (HRESULT)result.Value;
                        if (hr.Failed && hr == CloudFilesExceptionHandler.E_NOT_A_CLOUD_FILE)
                        {
                            Log.warn("File {} is not a cloud file", local);
                            Remove(file);
                            // Finished
                            return true;
                        }
                    }
                }

                try
                {
                    Log.debug("Cache truncate for {}", file);
                    cacheCallback.truncate(file);
                }
                catch (NotfoundException ignored)
                {
                    Log.warn($"File {local} does not exist anymore");
                    // Remove from pending
                    Remove(file);
                    // Finished
                    return true;
                }
                catch (System.Exception e)
                {
                    Log.warn($"Failure to truncate {file} in cache : {e.Message}", e);
                    // Continue retry
                    return false;
                }

                Log.info("Successfully truncated {} from cache", p);
                // On success the pending entry is removed through metadata.delete, keyed by the
                // path and the truncate key.
                metadata.delete(file, MetadataStorage.Key.cf_pending_cache_truncate);
                return true;
            }

            /// <summary>
            /// Clears only the stored record and leaves the base scheduler alone. The record stays
            /// when the path has no id.
            /// </summary>
            private void Remove(Path path)
            {
                Set identifiers = new HashSet();
                string fileId;
                try
                {
                    fileId = (string)fileid.get(path);
                }
                catch (NotfoundException ignored)
                {
                    Log.warn($"Unable to resolve path for {path}");
                    return;
                }

                identifiers.add(fileId);
                metadata.update(workdir.getWorkdir(), MetadataStorage.Key.cf_pending_cache_truncate,
                    new NSDictionary(), identifiers);
            }
        }
    }
}
