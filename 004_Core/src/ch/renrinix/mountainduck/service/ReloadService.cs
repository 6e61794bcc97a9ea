// Tells Explorer and the driver about remote changes below a folder.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.service
{
    public interface ReloadService
    {
        void reload(Path directory, Local folder);

        void reload(Path directory, Local folder, java.util.Map changes);

        public sealed class Change : java.lang.Enum
        {
            public enum __Enum
            {
                created,
                modified,
                deleted,
                changed
            }

            public static readonly Change created = new Change("created", 0);
            public static readonly Change modified = new Change("modified", 1);
            public static readonly Change deleted = new Change("deleted", 2);
            public static readonly Change changed = new Change("changed", 3);

            private Change(string name, int ordinal) : base(name, ordinal)
            {
            }
        }

        public static class __DefaultMethods
        {
            public static void reload(ReloadService service, Path directory, Local folder) =>
                service.reload(directory, folder, new java.util.HashMap());
        }
    }
}
