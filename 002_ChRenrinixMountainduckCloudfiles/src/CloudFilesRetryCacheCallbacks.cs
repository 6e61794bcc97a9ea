/*
 * Wraps another CacheCallbacks and reroutes delete and truncate to delayed submitters instead of
 * running them at once; all other callbacks reach the wrapped instance through the base class.
 */
namespace Ch.Renrinix.Mountainduck.Cloudfiles {
    using ch.cyberduck.core;

    using ch.renrinix.mountainduck.fs;
    using ch.renrinix.mountainduck.sync.cache;
    
    using java.util;

    public class CloudFilesRetryCacheCallbacks : ProxyCacheCallbacks {
        private readonly DelayedSubmitter del;
        private readonly DelayedSubmitter trunc;

        public CloudFilesRetryCacheCallbacks(CacheCallbacks proxy, CacheDeleteDelayedSubmitter del, CacheTruncateDelayedSubmitter trunc) : base(proxy) {
            this.del = del;
            this.trunc = trunc;
        }
	  
        public override Set delete(long timestamp, Path file) {
            del.submit(new FilesystemCacheReference(file), file, true);
	        // Reports the file as deleted straight away, although the work was only submitted.
	        return Collections.singleton(file);
        }

        public override void truncate(Path file) {
            trunc.submit(new FilesystemCacheReference(file), file, true);
        }
    }
}
