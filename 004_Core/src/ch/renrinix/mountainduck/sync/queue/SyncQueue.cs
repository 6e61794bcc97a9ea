// The queue of pending transfers of a sync folder, run in order in the background.
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.transfer;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.sync.queue
{
    public interface SyncQueue
    {
        /// <summary>
        /// The queue folder of a bookmark is the application support folder, then the folder named
        /// by the sync folder preference, then the bookmark's UUID. Each bookmark therefore gets a
        /// folder of its own.
        /// </summary>
        static Local directory(Host bookmark) => LocalFactory.get(LocalFactory.get(SupportDirectoryFinderFactory.get().find(),
            PreferencesFactory.get().getProperty("fs.sync.folder.name")), bookmark.getUuid());

        void open();

        void close();

        void add(SerializableOperation operation);

        Status getStatus();

        Stats getStats();

        java.util.List list();

        java.util.concurrent.Future pause(Filesystem.Pause cause);

        java.util.concurrent.Future pause(Status status);

        java.util.concurrent.Future resume(Filesystem.Resume cause);

        public interface Listener
        {
            void fileStatusChanged(java.util.Set files, Operation operation, FileStatusService.Status status);

            void queueStatusChanged(Status status);

            void transferStatusChanged(TransferProgress progress);
        }

        /// <summary>
        /// The ordinals passed to the constructors follow the __Enum order, from running as 0 to
        /// Error as 4, so a cast of ordinal() to __Enum gives the matching member.
        /// </summary>
        public sealed class Status : java.lang.Enum
        {
            public enum __Enum
            {
                running,
                paused,
                paused_connection,
                stopped,
                Error
            }

            public static readonly Status running = new Status("running", 0);
            public static readonly Status paused = new Status("paused", 1);
            public static readonly Status paused_connection = new Status("paused_connection", 2);
            public static readonly Status stopped = new Status("stopped", 3);
            public static readonly Status Error = new Status("Error", 4);

            private Status(string name, int ordinal) : base(name, ordinal)
            {
            }
        }

        public sealed class Stats
        {
            /// <summary>
            /// An idle queue's getStats returns a new instance, so it matches IDLE through Equals
            /// but not through a reference comparison.
            /// </summary>
            public static readonly Stats IDLE = new Stats(0, 0);

            public readonly long files;
            public readonly long bytes;

            public Stats(long files, long bytes)
            {
                this.files = files;
                this.bytes = bytes;
            }

            public override bool Equals(object obj) => obj is Stats s && s.files == files && s.bytes == bytes;

            /// <summary>
            /// For example, 2 files and 100 bytes hash to 2 × 31 + 100 = 162. Larger values are
            /// truncated to int.
            /// </summary>
            public override int GetHashCode() => (int)(files * 31 + bytes);
        }
    }
}
