/*
 * Queues removal of locally cached copies of deleted paths and stores each pending file id under
 * the cf_pending_cache_delete metadata key of the working directory, so the work can be replayed
 * when the submitter is opened again. open reads the stored ids, maps them back to paths and
 * resubmits them. submit writes the id before passing the path on to the base scheduler, and
 * remove erases the id before removing the base entry. When a delayed path fires, the nested
 * callback resolves its local alias and calls the delete callback. It returns true to finish or
 * false to retry. Every clearing step calls metadata.update with an empty dictionary and a set
 * holding the ids to drop.
 */
using ch.cyberduck.core;
using Path = ch.cyberduck.core.Path;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.metadata;
using com.dd.plist;
using org.apache.logging.log4j;
using java.lang;
using java.util;
using ch.renrinix.mountainduck.service;

namespace Ch.Renrinix.Mountainduck.Cloudfiles {
    /**
     * Delete file from cache after deletion on remote
     */
    public class CacheDeleteDelayedSubmitter : DelayedSubmitter {
        private static readonly Logger Log = LogManager.getLogger(typeof(CacheDeleteDelayedSubmitter).FullName);
        /// <summary>
        /// Maps between paths and file ids in both directions: get turns a path into an id, and
        /// reverse turns an id back into a path; both throw NotfoundException when there is no
        /// mapping.
        /// </summary>
        private readonly FileidMapper fileid;
        private readonly MetadataService metadata;
        private readonly WorkdirRetrieval workdir;

        /// <summary>
        /// Takes the base delay from the cfapi.cache.expiry.ms preference.
        /// </summary>
        public CacheDeleteDelayedSubmitter(CacheDeleteCallback callback, WorkdirRetrieval workdir, MetadataService metadata,
		    FileidMapper fileid, LocalAliasResolver alias) : this(callback, workdir, metadata, fileid, alias, PreferencesFactory.get().getInteger("cfapi.cache.expiry.ms")) {
	    }

        /// <summary>
        /// The caller's callback is wrapped so the base submitter invokes the pending-record
        /// bookkeeping around it; alias is used only by that wrapper.
        /// </summary>
        public CacheDeleteDelayedSubmitter(CacheDeleteCallback callback, WorkdirRetrieval workdir, MetadataService metadata,
            FileidMapper fileid, LocalAliasResolver alias, long delay) : base(new SubmitterCacheDeleteCallback(callback, metadata,
            workdir, alias, fileid), delay)
        {
            this.workdir = workdir;
            this.metadata = metadata;
            this.fileid = fileid;
        }

        public override void open()
        {
            // The base is opened first, so replayed entries are submitted into an opened
            // submitter.
            base.open();

            string[] fileIds = MetadataStorage.wrap(metadata.read(workdir.getWorkdir(), MetadataStorage.Key.cf_pending_cache_delete)).allKeys();
            Log.debug("Submit {} pending cache delete operations", fileIds.Length);

            // A stored id whose path can no longer be found is dropped from storage, so it is not
            // read again on a later open.
            foreach (var id in fileIds)
            {
                try
                {
                    Path path = fileid.reverse(id);
                    submit(new FilesystemCacheReference(path), path);
                }
                catch (NotfoundException ignored)
                {
                    Set identifiers = new HashSet();
                    identifiers.add(id);
                    metadata.update(workdir.getWorkdir(), MetadataStorage.Key.cf_pending_cache_delete, new NSDictionary(), identifiers);
                }
            }
        }

        public override void submit(object file, object operation, bool repeat)
        {
            // Replaces any timing with timestamp 0 and a delay read from cfapi.cache.retry.ms.
            submit(file, operation, java.lang.Long.valueOf(0L), java.lang.Long.valueOf(PreferencesFactory.get().getLong("cfapi.cache.retry.ms")), repeat);
        }

        public override void submit(object reference, object p, java.lang.Long timestamp, java.lang.Long delay, bool repeat)
        {
            // If the base already contains this reference, nothing is written or queued again, so
            // a duplicate submit leaves both the stored record and the schedule as they were.
            if (contains(reference))
            {
                Log.warn("Skip submitting {}", p);
                return;
            }

            // Store pending delete to db. This information is used when we're waiting for the cache to become
            // available.
            Path deletedPath = p as Path;
            Log.debug("Submit {} with delay {}", deletedPath, delay);
            string identifier;
            // A path with no file id is neither recorded nor queued, because without an id there
            // is no key to persist or to clear later.
            try
            {
                identifier = (string)fileid.get(deletedPath);
            }
            catch (NotfoundException ignored)
            {
                Log.warn($"Unable to resolve path for {deletedPath}");
                return;
            }

            // The record is the id mapped to an empty dictionary, and the empty set removes
            // nothing. Writing it before base.submit means the record already exists by the time
            // the path is scheduled.
            NSDictionary dict = new NSDictionary();
            dict.put(identifier, new NSDictionary());
            metadata.update(workdir.getWorkdir(), MetadataStorage.Key.cf_pending_cache_delete, dict, Collections.EMPTY_SET);

            // Continue with submit
            base.submit(reference, deletedPath, timestamp, delay, repeat);
        }

        public override void remove(object reference)
        {
            // The reference must be a FilesystemCacheReference, or the cast throws. If the id
            // cannot be resolved, the method returns before base.remove, and the base entry stays
            // in place.
            Path file = ((FilesystemCacheReference)reference).getFile();
            // Remove pending delete
            Set identifiers = new HashSet();
            string fileId = null;
            try
            {
                fileId = (string) fileid.get(file);
            }
            catch (NotfoundException ignored)
            {
                Log.warn($"Unable to resolve path for {file}");
                return;
            }

            identifiers.add(fileId);
            metadata.update(workdir.getWorkdir(), MetadataStorage.Key.cf_pending_cache_delete, new NSDictionary(), identifiers);
            // Continue with remove
            base.remove(reference);
        }

        /// <summary>
        /// Runs when a delayed path fires. A true result ends the operation and a false result asks
        /// for a retry.
        /// </summary>
        private class SubmitterCacheDeleteCallback : DelayedSubmitter.Callback
        {
            private static readonly Logger Log = LogManager.getLogger(typeof(SubmitterCacheDeleteCallback).FullName);
            private CacheDeleteCallback cacheCallback;
            private MetadataService metadata;
            private WorkdirRetrieval workdir;
            private LocalAliasResolver alias;
            private FileidMapper fileid;

            public SubmitterCacheDeleteCallback(CacheDeleteCallback cacheCallback, MetadataService metadata,
                WorkdirRetrieval workdir, LocalAliasResolver alias, FileidMapper fileid)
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
                // A path with no local alias, or one whose local file is gone, has nothing left to
                // delete. The record is cleared and the operation counts as finished.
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

                try
                {
                    Log.debug("Cache delete for {}", file);
                    cacheCallback.delete(file);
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
                    Log.warn($"Failure to delete {file} in cache : {e.Message}", e);
                    // Continue retry
                    return false;
                }

                Log.info("Successfully deleted {} from cache", p);
                // A successful delete clears the record as well.
                Remove(file);

                return true;
            }

            /// <summary>
            /// Clears only the stored record and does not touch the base scheduler. If the id
            /// cannot be resolved, the record stays.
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
                metadata.update(workdir.getWorkdir(), MetadataStorage.Key.cf_pending_cache_delete, new NSDictionary(), identifiers);
            }
        }
    }
}
