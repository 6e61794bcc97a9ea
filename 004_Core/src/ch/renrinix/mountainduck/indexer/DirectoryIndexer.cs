// Lists remote folders ahead of use for a sync folder and brings the local cache in step with them.
using ch.cyberduck.core;
using ch.cyberduck.core.threading;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.queue;

namespace ch.renrinix.mountainduck.indexer
{
    public interface DirectoryIndexer
    {
        /// <summary>
        /// Unlike cache, index also takes a reload service and a thread pool priority for the work
        /// it schedules.
        /// </summary>
        void index(Path directory, IndexerCallback callback, QueueReadSubmitter submitter, CacheCallbacks callbacks, ReloadService reload, ThreadPool.Priority priority);

        void cache(Path directory, QueueReadSubmitter submitter, CacheCallbacks callbacks, IndexerCallback callback);

        java.util.concurrent.Future pause(Filesystem.Pause cause);

        /// <summary>
        /// A second pause overload keyed by indexer Status instead of a filesystem cause.
        /// </summary>
        java.util.concurrent.Future pause(Status status);

        java.util.concurrent.Future resume(Filesystem.Resume cause);

        void shutdown();

        Stats getStats();

        public interface Listener
        {
            void indexerStatusChanged(Status status);
        }

        /// <summary>
        /// A Java-style enum: each constant is a static instance carrying its name and ordinal.
        /// __Enum lists the same names in the same order.
        /// </summary>
        public sealed class Action : java.lang.Enum
        {
            public enum __Enum
            {
                background,
                monitor,
                user
            }

            /// <summary>
            /// Ordinals 0 to 2 must stay equal to the positions in __Enum above.
            /// </summary>
            public static readonly Action background = new Action("background", 0);
            public static readonly Action monitor = new Action("monitor", 1);
            public static readonly Action user = new Action("user", 2);

            private Action(string name, int ordinal) : base(name, ordinal)
            {
            }
        }

        /// <summary>
        /// Same enum pattern as Action, for the indexer's run state reported to Listener.
        /// </summary>
        public sealed class Status : java.lang.Enum
        {
            public enum __Enum
            {
                running,
                paused,
                stopped
            }

            public static readonly Status running = new Status("running", 0);
            public static readonly Status paused = new Status("paused", 1);
            public static readonly Status stopped = new Status("stopped", 2);

            private Status(string name, int ordinal) : base(name, ordinal)
            {
            }
        }

        public sealed class Stats
        {
            /// <summary>
            /// Zero files. Because Equals compares only the count, any new Stats(0) equals IDLE.
            /// </summary>
            public static readonly Stats IDLE = new Stats(0);

            public readonly long files;

            public Stats(long files)
            {
                this.files = files;
            }

            public override bool Equals(object obj) => obj is Stats s && s.files == files;

            /// <summary>
            /// The cast truncates the long to int. Counts above int.MaxValue wrap, but equal counts
            /// still share a hash.
            /// </summary>
            public override int GetHashCode() => (int)files;
        }
    }
}
