// The sync state of files.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    public interface FileStatusService
    {
        /// <summary>
        /// flags may be null: Filesystem's one-argument getStatus passes null.
        /// </summary>
        Status getStatus(Path file, java.util.EnumSet flags);

        public class Status
        {
            private readonly SyncState state;

            public Status(SyncState state)
            {
                this.state = state;
            }

            public SyncState getState() => state;

            /// <summary>
            /// Gives the constant's name, for example "syncing".
            /// </summary>
            public override string ToString() => state.name();
        }

        public sealed class SyncState : java.lang.Enum
        {
            /// <summary>
            /// Some names share a value: ready with synced (1), pinnedCached with local (2) and
            /// excluded with exclude (4). A switch over these values therefore treats each pair as
            /// one state, and only the first name of each pair has a SyncState constant.
            /// </summary>
            public enum __Enum
            {
                remote = 0,
                synced = 1, ready = 1,
                local = 2, pinnedCached = 2,
                syncing = 3,
                exclude = 4, excluded = 4,
                error = 5,
                placeholder = 6,
                cancel = 7,
                erase = 8
            }

            public static readonly SyncState remote = new SyncState("remote", 0);
            public static readonly SyncState synced = new SyncState("synced", 1);
            public static readonly SyncState local = new SyncState("local", 2);
            public static readonly SyncState syncing = new SyncState("syncing", 3);
            public static readonly SyncState exclude = new SyncState("exclude", 4);
            public static readonly SyncState error = new SyncState("error", 5);
            public static readonly SyncState placeholder = new SyncState("placeholder", 6);
            public static readonly SyncState cancel = new SyncState("cancel", 7);
            public static readonly SyncState erase = new SyncState("erase", 8);

            /// <summary>
            /// Kept in ordinal order; valueOf searches it by name.
            /// </summary>
            private static readonly SyncState[] values = { remote, synced, local, syncing, exclude, error, placeholder, cancel, erase };

            private SyncState(string name, int ordinal) : base(name, ordinal)
            {
            }

            /// <summary>
            /// Only the constant names match, so "ready", "pinnedCached", "excluded", null and any
            /// unknown name throw IllegalArgumentException.
            /// </summary>
            public static SyncState valueOf(string name) =>
                global::System.Array.Find(values, v => v.name() == name) ?? throw new java.lang.IllegalArgumentException("No enum constant " + name);
        }
    }
}
