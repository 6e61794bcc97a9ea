// Brings the cached children of a folder in step with a remote listing: new remote files get placeholders, changed ones new attributes,
// files gone from the remote leave the cache, and files selective sync keeps are queued for download.
using System.Collections.Generic;
using ch.cyberduck.core;
using ch.cyberduck.core.serializer;
using ch.cyberduck.core.transfer;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.metadata;
using ch.renrinix.mountainduck.sync.option;
using ch.renrinix.mountainduck.sync.queue;
using org.apache.logging.log4j;

namespace ch.renrinix.mountainduck.sync
{
    public static class CacheReconciler
    {
        private static readonly Logger Log = LogManager.getLogger(typeof(CacheReconciler).FullName);

        /// <summary>
        /// Reconciles one listed remote child. Any failure is logged rather than thrown, so the
        /// call never fails its caller.
        /// </summary>
        public static void Child(Path child, MountResolver resolver, CacheCallbacks callbacks, MetadataService metadata, SyncOption option, QueueReadSubmitter submitter)
        {
            try
            {
                var local = resolver.resolve(child);
                // A child with no local item gets a placeholder. If it is a file that the sync
                // option includes, it is also queued for download into that local path.
                if (!local.exists())
                {
                    callbacks.placeholder(child, child.attributes());
                    if (child.isFile() && option.include(child)) submitter.read(local, child);
                    return;
                }
                // The stored metadata holds serialized attributes from an earlier pass. Missing
                // metadata counts as a change.
                var previous = metadata.read(child, MetadataStorage.Key.metadata);
                var known = previous == null ? null : new PathAttributesDictionary().deserialize(previous);
                // Only size and modification date are compared. For example, a stored size of 10
                // against a remote size of 12 triggers setattr even when the dates match.
                if (known == null || known.getSize() != child.attributes().getSize() || known.getModificationDate() != child.attributes().getModificationDate())
                {
                    callbacks.setattr(child, child.attributes(), true);
                }
            }
            catch (global::System.Exception e)
            {
                Log.warn($"Failure updating cache for {child}", e);
            }
        }

        /// <summary>
        /// Removes from the cache every cached child of the folder whose name is not in listed, the
        /// set of names from the remote listing. Matching is by name only, using the set's own
        /// comparer.
        /// </summary>
        public static void Removed(Path directory, ISet<string> listed, CacheCallbacks callbacks)
        {
            try
            {
                foreach (TransferItem item in callbacks.list(directory))
                {
                    if (!listed.Contains(item.remote.getName()))
                    {
                        // Each deletion failure is logged on its own, so the remaining children
                        // are still checked.
                        try
                        {
                            callbacks.delete(item.remote);
                        }
                        catch (global::System.Exception e)
                        {
                            Log.warn($"Failure removing {item.remote} from cache", e);
                        }
                    }
                }
            }
            catch (global::System.Exception e)
            {
                // A failure listing the cache ends the pass with only a warning.
                Log.warn($"Failure listing cache of {directory}", e);
            }
        }
    }
}
