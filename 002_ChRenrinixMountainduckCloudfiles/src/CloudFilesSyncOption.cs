/*
 * Decides whether a remote path counts as included by reading the Cloud Files pin state of its
 * local placeholder.
 */
namespace Ch.Renrinix.Mountainduck.Cloudfiles {
    using ch.cyberduck.core;

    using ch.renrinix.mountainduck.fs;

    using ch.renrinix.mountainduck.sync.option;

    using java.lang;

    using org.apache.logging.log4j;

    using CfWrapper;

    /// <summary>
    /// Describes the hydration pin state of sync root item
    /// </summary>
    public sealed class CloudFilesSyncOption : SyncOption {
        private static readonly Logger Log = LogManager.getLogger("CloudFilesSyncOption");
        private readonly MountResolver resolver;

        public CloudFilesSyncOption(MountResolver resolver) {
            this.resolver = resolver;
        }

        /// <summary>
        /// Sync option include
        /// </summary>
        public bool include(Path p) {
            // The remote path is first resolved to its local location. An unreadable placeholder
            // is logged and treated as not included, and only Pinned includes an item.
            var failure = CloudFiles.GetPlaceholderBasic(resolver.resolve(p).getAbsolute(), out var info);
            if (failure != null) {
                Log.warn(String.format("Error retrieving placeholder info - %s", p), failure);
                return false;
            }

            return info.PinState is PinState.Pinned;
        }
    }
}
