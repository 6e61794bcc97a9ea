// Logs every change the cache callbacks make.
using ch.cyberduck.core;
using java.util;
using org.apache.logging.log4j;

namespace ch.renrinix.mountainduck.sync.cache
{
    /// <summary>
    /// Logs at info level before delegating materialize from a temporary file, timestamped delete,
    /// truncate, placeholder and rename. Every other call passes through unlogged.
    /// </summary>
    public class LoggingCacheCallbacks : ProxyCacheCallbacks
    {
        /// <summary>
        /// The logger is named after this class's full name.
        /// </summary>
        private static readonly Logger Log = LogManager.getLogger(typeof(LoggingCacheCallbacks).FullName);

        public LoggingCacheCallbacks(CacheCallbacks proxy) : base(proxy)
        {
        }

        /// <summary>
        /// Only the temporary-file form is logged. Buffered materialize goes straight to
        /// ProxyCacheCallbacks, which forwards it to proxy.
        /// </summary>
        public override void materialize(Path file, Local temp, Local destination)
        {
            Log.info("Materialize {} in {}", file, destination);
            base.materialize(file, temp, destination);
        }

        /// <summary>
        /// The untimestamped delete in ProxyCacheCallbacks routes through this overload, so both
        /// forms of delete are logged.
        /// </summary>
        public override Set delete(long timestamp, Path file)
        {
            // The line is written before the call, so it appears even if the delete then fails.
            Log.info("Delete {} from cache", file);
            return base.delete(timestamp, file);
        }

        public override void truncate(Path file)
        {
            Log.info("Truncate {} in cache", file);
            base.truncate(file);
        }

        public override bool placeholder(Path file, PathAttributes attributes)
        {
            // The log line does not show whether the placeholder call returned true.
            Log.info("Placeholder for {}", file);
            return base.placeholder(file, attributes);
        }

        public override bool rename(Path file, Path target)
        {
            Log.info("Rename {} to {} in cache", file, target);
            return base.rename(file, target);
        }
    }
}
