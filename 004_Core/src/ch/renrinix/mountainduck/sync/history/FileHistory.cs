// The recent transfers of a sync folder, kept in a file of the folder's sync directory.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.sync.history
{
    /// <summary>
    /// A bounded list of recent transfers. open and close move it between memory and storage, and
    /// add and clear change it in memory.
    /// </summary>
    public interface FileHistory
    {
        void open();

        void close();

        /// <summary>
        /// A shorthand for a successful remote read that happened now.
        /// </summary>
        void add(Path file, Local local);

        void add(Item item);

        java.util.List list();

        void clear();

        /// <summary>
        /// An immutable record of one transfer: the remote path, the local item, the time, the
        /// operation, the origin, the application and any failure.
        /// </summary>
        public class Item
        {
            public readonly Path remote;
            public readonly Local local;
            /// <summary>
            /// Stored boxed. DefaultFileHistory fills it from currentTimeMillis, and it reads back
            /// as 0 when the stored time cannot be parsed.
            /// </summary>
            public readonly java.lang.Long timestamp;
            public readonly ch.renrinix.mountainduck.sync.queue.Operation operation;
            public readonly Origin origin;
            public readonly ch.cyberduck.core.local.Application application;
            /// <summary>
            /// Null when the entry carries no failure.
            /// </summary>
            public readonly ch.cyberduck.core.exception.BackgroundException failure;

            public Item(Path remote, Local local, long timestamp, ch.renrinix.mountainduck.sync.queue.Operation operation, Origin origin,
                ch.cyberduck.core.local.Application application, ch.cyberduck.core.exception.BackgroundException failure)
            {
                this.remote = remote;
                this.local = local;
                this.timestamp = java.lang.Long.valueOf(timestamp);
                this.operation = operation;
                this.origin = origin;
                this.application = application;
                this.failure = failure;
            }

            /// <summary>
            /// A Java-style enum. Each instance takes its name and ordinal from __Enum, so local is
            /// ordinal 0 and remote is ordinal 1.
            /// </summary>
            public sealed class Origin : java.lang.Enum
            {
                public enum __Enum
                {
                    local, remote
                }

                public static readonly Origin local = new Origin(__Enum.local);
                public static readonly Origin remote = new Origin(__Enum.remote);

                /// <summary>
                /// The name comes from ToString, giving "local" and "remote". DefaultFileHistory
                /// writes these names and compares against them.
                /// </summary>
                private Origin(__Enum value) : base(value.ToString(), (int)value)
                {
                }
            }
        }
    }
}
