/*
 * Opens the key-value metadata store of one bookmark, kept as a file under the application support
 * folder.
 */
namespace Ch.Renrinix.Mountainduck.Cloudfiles {
    using ch.cyberduck.core;
    using ch.cyberduck.core.preferences;

    using ch.renrinix.mountainduck.sync.metadata;

    using org.apache.logging.log4j;

    public class CloudFilesMetadataStorage : KeyValueStoreMetadataStorage {
        private static readonly Logger Log = LogManager.getLogger(typeof(CloudFilesMetadataStorage).FullName);

        public CloudFilesMetadataStorage(Host bookmark) : base(file(bookmark)) {
        }

        /// <summary>
        /// Builds support folder / fs.sync.folder.name / bookmark UUID / metadata.db, so each
        /// bookmark has its own store, found from the bookmark alone.
        /// </summary>
        private static Local file(Host bookmark) {
            return LocalFactory.@get(LocalFactory.@get(
                LocalFactory.@get(
                    LocalSupportDirectoryFinderFactory.get().find(),
                    PreferencesFactory.get().getProperty("fs.sync.folder.name")),
                bookmark.getUuid()), "metadata.db");
        }
    }
}
