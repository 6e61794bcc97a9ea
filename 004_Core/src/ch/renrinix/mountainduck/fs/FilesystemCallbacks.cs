// The calls a filesystem driver makes on an opened workdir, with the open modes and lookup flags.
namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// Java-style enum: each constant is a singleton made with its name and ordinal, and __Enum
    /// lists the same constants in the same order.
    /// </summary>
    public interface FilesystemCallbacks
    {
        public sealed class Mode : java.lang.Enum
        {
            public enum __Enum
            {
                read,
                write,
                delete
            }

            public static readonly Mode read = new Mode("read", 0);
            public static readonly Mode write = new Mode("write", 1);
            public static readonly Mode delete = new Mode("delete", 2);

            /// <summary>
            /// The private constructor keeps read, write and delete (ordinals 0 to 2) the only
            /// instances, so they compare by reference.
            /// </summary>
            private Mode(string name, int ordinal) : base(name, ordinal)
            {
            }
        }

        public sealed class Flags : java.lang.Enum
        {
            public enum __Enum
            {
                online,
                offline
            }

            /// <summary>
            /// online and offline, ordinals 0 and 1, are the only Flags values.
            /// </summary>
            public static readonly Flags online = new Flags("online", 0);
            public static readonly Flags offline = new Flags("offline", 1);

            private Flags(string name, int ordinal) : base(name, ordinal)
            {
            }
        }
    }
}
