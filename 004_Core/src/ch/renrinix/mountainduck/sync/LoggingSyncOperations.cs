// Logs each sync step before handing it on.
using ch.cyberduck.core;
using ch.cyberduck.core.local;
using ch.renrinix.mountainduck.fs;
using org.apache.logging.log4j;

namespace ch.renrinix.mountainduck.sync
{
    /// <summary>
    /// Read, timestamp and unlock are passed on without a log entry.
    /// </summary>
    public class LoggingSyncOperations : ProxySyncOperations
    {
        private static readonly Logger Log = LogManager.getLogger(typeof(LoggingSyncOperations).FullName);

        public LoggingSyncOperations(SyncOperations proxy) : base(proxy)
        {
        }

        public override void write(Local local, Path file, Application application)
        {
            // Logs at info level before the step runs, so an entry appears even when the step then
            // fails. Log4j fills the {} placeholders from the arguments in order.
            Log.info("Write {} from {}", file, local);
            base.write(local, file, application);
        }

        public override void mkdir(Local local, Path directory)
        {
            Log.info("Create folder {}", directory);
            base.mkdir(local, directory);
        }

        public override void delete(Local local, Path file, FileStatusService.Status status)
        {
            Log.info("Delete {}", file);
            base.delete(local, file, status);
        }

        public override void rename(Local local, Local target, Path file, Path renamed, FileStatusService.Status status)
        {
            // Both the old and the new remote path are logged.
            Log.info("Rename {} to {}", file, renamed);
            base.rename(local, target, file, renamed, status);
        }
    }
}
