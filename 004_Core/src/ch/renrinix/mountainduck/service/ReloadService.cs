// Tells Explorer and the driver about remote changes below a folder.
using ch.cyberduck.core;
using java.util;

namespace ch.renrinix.mountainduck.service
{
    public interface ReloadService
    {
        /// <summary>
        /// Of the implementations shown, one ignores the change map and another hands it on
        /// unchanged after invalidating the cache.
        /// </summary>
        void reload(Path file, Local local, Map changes);

        void reload(Path file, Local local);

        /// <summary>
        /// A Java-style enum in which each value carries its name and ordinal. __Enum lists the
        /// same names in the same ordinal order, so the two must be kept in step.
        /// </summary>
        public sealed class Change : java.lang.Enum
        {
            public static readonly Change created = new Change("created", 0);
            public static readonly Change modified = new Change("modified", 1);
            public static readonly Change deleted = new Change("deleted", 2);
            public static readonly Change changed = new Change("changed", 3);

            private Change(string name, int ordinal) : base(name, ordinal)
            {
            }

            public enum __Enum
            {
                created,
                modified,
                deleted,
                changed
            }
        }

        /// <summary>
        /// Holds the interface's default body. Implementers route the two-argument reload here, as
        /// InvalidatingReloadService does.
        /// </summary>
        public static class __DefaultMethods
        {
            // No change named: the whole folder is refreshed.
            public static void reload(ReloadService self, Path file, Local local) => self.reload(file, local, new HashMap());
        }
    }
}
