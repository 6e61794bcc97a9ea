// The per-item metadata store of a sync folder: one value per item and key.
using com.dd.plist;

namespace ch.renrinix.mountainduck.sync.metadata
{
    /// <summary>
    /// Values are raw bytes per item and key. open returns the store for chaining, and list gives
    /// the items holding a key.
    /// </summary>
    public interface MetadataStorage
    {
        MetadataStorage open();

        void close();

        void destroy();

        void delete(object item, Key key);

        java.nio.ByteBuffer get(object item, Key key);

        void set(object item, Key key, java.nio.ByteBuffer value);

        java.util.Set list(Key key);

        /// <summary>
        /// Lets callers treat a missing dictionary as empty: null gives a new empty NSDictionary,
        /// and anything else is returned as is.
        /// </summary>
        static NSDictionary wrap(NSDictionary dictionary) => dictionary ?? new NSDictionary();

        /// <summary>
        /// Enum-like class: each constant takes the name and ordinal of its __Enum value. name() is
        /// the key string used both in storage and inside the dictionaries built here.
        /// </summary>
        public sealed class Key : java.lang.Enum
        {
            public enum __Enum
            {
                /// <summary>
                /// Order matters: each constant's ordinal is its position here, so metadata is 0
                /// and cf_remote_rename is 21. Inserting a value shifts every later ordinal.
                /// </summary>
                metadata, type, timestamp, creationdate, modificationdate, lastaccess, placeholder, sync, lockid, error, rename, write, fileid, path, workingset,
                cf_pending_cache_delete, cf_pending_cache_truncate, cf_pending_cache_hydration, cf_pending_setstate, cf_pending_update_placeholder, cf_remote_delete, cf_remote_rename
            }

            public static readonly Key metadata = new Key(__Enum.metadata);
            public static readonly Key type = new Key(__Enum.type);
            public static readonly Key timestamp = new Key(__Enum.timestamp);
            public static readonly Key creationdate = new Key(__Enum.creationdate);
            public static readonly Key modificationdate = new Key(__Enum.modificationdate);
            public static readonly Key lastaccess = new Key(__Enum.lastaccess);
            public static readonly Key placeholder = new Key(__Enum.placeholder);
            public static readonly Key sync = new Key(__Enum.sync);
            public static readonly Key lockid = new Key(__Enum.lockid);
            public static readonly Key error = new Key(__Enum.error);
            public static readonly Key rename = new Key(__Enum.rename);
            public static readonly Key write = new Key(__Enum.write);
            public static readonly Key fileid = new Key(__Enum.fileid);
            public static readonly Key path = new Key(__Enum.path);
            public static readonly Key workingset = new Key(__Enum.workingset);
            public static readonly Key cf_pending_cache_delete = new Key(__Enum.cf_pending_cache_delete);
            public static readonly Key cf_pending_cache_truncate = new Key(__Enum.cf_pending_cache_truncate);
            public static readonly Key cf_pending_cache_hydration = new Key(__Enum.cf_pending_cache_hydration);
            public static readonly Key cf_pending_setstate = new Key(__Enum.cf_pending_setstate);
            public static readonly Key cf_pending_update_placeholder = new Key(__Enum.cf_pending_update_placeholder);
            public static readonly Key cf_remote_delete = new Key(__Enum.cf_remote_delete);
            public static readonly Key cf_remote_rename = new Key(__Enum.cf_remote_rename);

            private Key(__Enum value) : base(value.ToString(), (int)value)
            {
            }

            /// <summary>
            /// Stamps this key with the current time in milliseconds, for example {"sync": now in
            /// ms}.
            /// </summary>
            public NSDictionary toDictionary() => toDictionary(java.lang.System.currentTimeMillis());

            public NSDictionary toDictionary(long value)
            {
                var dictionary = new NSDictionary();
                // Example: Key.sync.toDictionary(42) gives {"sync": 42}.
                dictionary.put(name(), value);
                return dictionary;
            }

            public NSDictionary toDictionary(java.util.EnumSet types)
            {
                var dictionary = new NSDictionary();
                // Stores the set's string form, not its members.
                dictionary.put(name(), types.ToString());
                return dictionary;
            }

            /// <summary>
            /// Static, so the key is any string rather than a Key constant's name.
            /// </summary>
            public static NSDictionary toDictionary(string key, string value)
            {
                var dictionary = new NSDictionary();
                dictionary.put(key, value);
                return dictionary;
            }

            public long toTimestamp(NSDictionary dictionary)
            {
                var value = dictionary?.get(name());
                // Reads the value under this key's name. An NSNumber gives its long and an
                // NSString is parsed; anything else, a missing value or a null dictionary gives
                // -1. For example, {"timestamp": "1500"} gives 1500 and "abc" gives -1.
                return value is NSNumber n ? n.longValue() : value is NSString s && long.TryParse(s.getContent(), out var l) ? l : -1L;
            }
        }
    }
}
