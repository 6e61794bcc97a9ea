// Removes the local copy of a remote file, returning the files removed.
using ch.cyberduck.core;
using java.util;

namespace ch.renrinix.mountainduck.sync.cache
{
    public interface CacheDeleteCallback
    {
        Set delete(Path file);

        Set delete(long timestamp, Path file);

        public static class __DefaultMethods
        {
            public static Set delete(CacheDeleteCallback self, Path file) => self.delete(java.lang.System.currentTimeMillis(), file);
        }
    }
}
