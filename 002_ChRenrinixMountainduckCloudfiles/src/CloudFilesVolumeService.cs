namespace Ch.Renrinix.Mountainduck.Cloudfiles {
    using ch.cyberduck.core;

    using ch.renrinix.mountainduck.fs;

    internal class CloudFilesVolumeService : VolumeService {
        private ICloudFilesDirectoryFinder directoryFinder;

        public CloudFilesVolumeService(ICloudFilesDirectoryFinder directoryFinder) {
            this.directoryFinder = directoryFinder;
        }

        /// <summary>
        /// Mount point of virtual filesystem
        /// </summary>
        public Local borrow(Host h, Path p) {
            // The path argument is ignored; every path of a host maps to the same sync root
            // folder.
            return directoryFinder.find(h);
        }

        /// <summary>
        /// Do nothing as cloud files mount point is a physical folder
        /// </summary>
        public void release(Local l) {
        }
    }
}
