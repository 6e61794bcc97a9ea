// Marks the cached entry of a remote file as changed.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.service;

namespace ch.renrinix.mountainduck.sync.cache
{
    public interface CacheInvalidateCallback
    {
        void invalidate(Path file);

        void invalidate(Path file, ReloadService.Change change);

        public static class __DefaultMethods
        {
            public static void invalidate(CacheInvalidateCallback self, Path file) => self.invalidate(file, ReloadService.Change.changed);
        }
    }
}
