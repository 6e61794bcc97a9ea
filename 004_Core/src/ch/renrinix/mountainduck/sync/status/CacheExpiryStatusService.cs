// Whether the cached attributes of a file are still fresh: placeholder when no timestamp is kept, remote once older than the expiry, else synced.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.metadata;

namespace ch.renrinix.mountainduck.sync.status
{
    /// <summary>
    /// Reports synced whenever no timestamp is too old, so a ChainedFileStatusService built from it
    /// moves on to its next service.
    /// </summary>
    public class CacheExpiryStatusService : FileStatusService
    {
        /// <summary>
        /// Names the metadata entry that holds the cached time; toTimestamp turns what read returns
        /// for it into a value compared with System.currentTimeMillis.
        /// </summary>
        private readonly MetadataStorage.Key key;
        private readonly MetadataService metadata;
        /// <summary>
        /// Maximum age in milliseconds; stays 0 until withExpiry is called, so any cached time even
        /// one millisecond old counts as remote.
        /// </summary>
        private long expiry;

        public CacheExpiryStatusService(MetadataStorage.Key key, MetadataService metadata)
        {
            this.key = key;
            this.metadata = metadata;
        }

        /// <summary>
        /// Sets the expiry on this same instance and returns it, so the call can follow the
        /// constructor directly.
        /// </summary>
        public CacheExpiryStatusService withExpiry(long expiry)
        {
            this.expiry = expiry;
            return this;
        }

        public FileStatusService.Status getStatus(Path file) => getStatus(file, null);

        public FileStatusService.Status getStatus(Path file, java.util.EnumSet flags)
        {
            var timestamp = key.toTimestamp(metadata.read(file, key));
            // Any negative value from toTimestamp is read as no cached time and gives placeholder
            // before the age is checked.
            if (timestamp < 0) return new FileStatusService.Status(FileStatusService.SyncState.placeholder);
            // Age is now minus timestamp and must exceed expiry strictly: now 10000, timestamp
            // 4000, expiry 5000 gives age 6000 and remote, while expiry 6000 gives synced.
            return new FileStatusService.Status(java.lang.System.currentTimeMillis() - timestamp > expiry ? FileStatusService.SyncState.remote : FileStatusService.SyncState.synced);
        }
    }
}
