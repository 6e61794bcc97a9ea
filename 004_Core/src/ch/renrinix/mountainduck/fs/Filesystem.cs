// A mounted bookmark: the drive or sync folder with the operations that serve it.
using ch.cyberduck.core;
using ch.cyberduck.core.diagnostics;
using ch.cyberduck.core.local;
using ch.cyberduck.core.vault;
using ch.renrinix.mountainduck.fs.badge;
using ch.renrinix.mountainduck.indexer;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.sync;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.history;
using ch.renrinix.mountainduck.sync.metadata;
using ch.renrinix.mountainduck.sync.queue;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// Most accessors here have default bodies in __DefaultMethods, which hand the call to
    /// getOperations(). The reload, volume, reveal and reachability services, setup, mount and
    /// unmount have none there.
    /// </summary>
    public interface Filesystem : MountStatus
    {
        static readonly org.apache.logging.log4j.Logger log = org.apache.logging.log4j.LogManager.getLogger(typeof(Filesystem).FullName);

        Filesystem setup();

        Local mount(Path workdir);

        Local mount(Path workdir, Options options);

        void unmount();

        Local getMountpoint();

        FilesystemOperations getOperations();

        ReloadService getReloadService();

        VolumeService getVolumeService();

        RevealService getRevealService();

        Reachability getReachabilityService();

        void monitor(Path directory, bool enable);

        SyncQueue.Listener getListener();

        CacheCallbacks getCacheCallbacks();

        FileOverlayIconService.Badge getBadge(Path file);

        FilesystemCache getCache();

        PathFilenameComposer getComposer();

        object getFeature(java.lang.Class type);

        FilesystemDirectoryGenerations getGenerations();

        FileHistory getHistory();

        Host getHost();

        DirectoryIndexer getIndexer();

        LocalCache getLocalCache();

        MetadataService getMetadataService();

        ConnectMode getMode();

        FilesystemSessionPool getPool();

        SyncQueue getQueue();

        SyncOperations getSyncOperations();

        FileStatusService.Status getStatus(Path file);

        FileStatusService.Status getStatus(Path file, java.util.EnumSet flags);

        VaultRegistry getVaultRegistry();

        java.util.concurrent.Future pause(Pause cause);

        java.util.concurrent.Future resume(Resume cause);

        /// <summary>
        /// Holds a single mount option, readwrite.
        /// </summary>
        public sealed class Options : java.lang.Enum
        {
            public enum __Enum
            {
                readwrite
            }

            public static readonly Options readwrite = new Options("readwrite", 0);

            private Options(string name, int ordinal) : base(name, ordinal)
            {
            }
        }

        /// <summary>
        /// closed is reported whenever there is no mountpoint, and FailFastFilesystemOperations
        /// checks for it before read and list.
        /// </summary>
        public sealed class State : java.lang.Enum
        {
            public enum __Enum
            {
                mounted,
                busy,
                closed
            }

            public static readonly State mounted = new State("mounted", 0);
            public static readonly State busy = new State("busy", 1);
            public static readonly State closed = new State("closed", 2);

            private State(string name, int ordinal) : base(name, ordinal)
            {
            }
        }

        /// <summary>
        /// A pause cause; user is its only value, matched by the only Resume value.
        /// </summary>
        public sealed class Pause : java.lang.Enum
        {
            public enum __Enum
            {
                user
            }

            public static readonly Pause user = new Pause("user", 0);

            private Pause(string name, int ordinal) : base(name, ordinal)
            {
            }
        }

        public sealed class Resume : java.lang.Enum
        {
            public enum __Enum
            {
                user
            }

            public static readonly Resume user = new Resume("user", 0);

            private Resume(string name, int ordinal) : base(name, ordinal)
            {
            }
        }

        /// <summary>
        /// Default method bodies written as static methods that take the filesystem as their first
        /// argument. Most forward to getOperations(); getCache and getLocalCache return null, and
        /// getVaultRegistry goes through the pool.
        /// </summary>
        public static class __DefaultMethods
        {
            public static SyncQueue.Listener getListener(Filesystem fs) => fs.getOperations().getListener();

            public static CacheCallbacks getCacheCallbacks(Filesystem fs) => fs.getOperations().getCacheCallbacks();

            /// <summary>
            /// The status comes from fs.getStatus(file) on the instance, so an implementation that
            /// overrides getStatus also changes the badge it gets.
            /// </summary>
            public static FileOverlayIconService.Badge getBadge(Filesystem fs, Path file) => fs.getOperations().getBadge(file, fs.getStatus(file));

            /// <summary>
            /// With no override, callers get null here and in getLocalCache and must handle it.
            /// </summary>
            public static FilesystemCache getCache(Filesystem fs) => null;

            public static PathFilenameComposer getComposer(Filesystem fs) => fs.getOperations().getComposer();

            public static object getFeature(Filesystem fs, java.lang.Class type) => fs.getOperations().getFeature(type);

            public static FilesystemDirectoryGenerations getGenerations(Filesystem fs) => fs.getOperations().getGenerations();

            public static FileHistory getHistory(Filesystem fs) => fs.getOperations().getHistory();

            public static Host getHost(Filesystem fs) => fs.getOperations().getHost();

            public static DirectoryIndexer getIndexer(Filesystem fs) => fs.getOperations().getIndexer();

            public static LocalCache getLocalCache(Filesystem fs) => null;

            public static MetadataService getMetadataService(Filesystem fs) => fs.getOperations().getMetadataService();

            public static ConnectMode getMode(Filesystem fs) => fs.getOperations().getMode();

            /// <summary>
            /// With no mountpoint it reports closed without asking the operations for their state.
            /// Since getMountpoint itself defaults to the operations' mountpoint, those two must
            /// agree.
            /// </summary>
            public static State getMountStatus(Filesystem fs) => fs.getMountpoint() == null ? State.closed : fs.getOperations().getMountStatus();

            public static FilesystemSessionPool getPool(Filesystem fs) => fs.getOperations().getPool();

            public static SyncQueue getQueue(Filesystem fs) => fs.getOperations().getQueue();

            public static SyncOperations getSyncOperations(Filesystem fs) => fs.getOperations().getSyncOperations();

            /// <summary>
            /// Passes null flags, the same as the two-argument form called with null.
            /// </summary>
            public static FileStatusService.Status getStatus(Filesystem fs, Path file) => fs.getOperations().getStatus(file, null);

            public static FileStatusService.Status getStatus(Filesystem fs, Path file, java.util.EnumSet flags) => fs.getOperations().getStatus(file, flags);

            /// <summary>
            /// The vault registry is taken from the session pool returned by getPool(), not from
            /// the operations directly.
            /// </summary>
            public static VaultRegistry getVaultRegistry(Filesystem fs) => fs.getPool().getVaultRegistry();

            /// <summary>
            /// Pause and resume return whatever Future the operations give, so waiting on it waits
            /// on their work.
            /// </summary>
            public static java.util.concurrent.Future pause(Filesystem fs, Pause cause) => fs.getOperations().pause(cause);

            public static java.util.concurrent.Future resume(Filesystem fs, Resume cause) => fs.getOperations().resume(cause);

            public static Local getMountpoint(Filesystem fs) => fs.getOperations().getMountpoint();

            /// <summary>
            /// Turning monitoring of a directory on or off is handed to the operations unchanged.
            /// </summary>
            public static void monitor(Filesystem fs, Path directory, bool enable) => fs.getOperations().monitor(directory, enable);
        }
    }
}
