// Finds the local copy of a remote file and lists the cached children of a folder.
using ch.cyberduck.core;
using java.util;

namespace ch.renrinix.mountainduck.sync.cache
{
    public interface CacheFindCallback
    {
        Local find(Path file);

        List list(Path directory);

        List list(Path directory, int skip, int limit);

        public static class __DefaultMethods
        {
            public static List list(CacheFindCallback self, Path directory, int skip, int limit)
            {
                var all = self.list(directory);
                var result = new ArrayList();
                for (int i = skip; i < all.size() && (limit < 0 || i < skip + limit); i++) result.add(all.get(i));
                return result;
            }
        }
    }
}
