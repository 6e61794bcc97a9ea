// Reads the current remote attributes of a file on a session of the pool.
using ch.cyberduck.core;
using ch.cyberduck.core.features;

namespace ch.renrinix.mountainduck.fs
{
    public class AttributesWorker : SessionWorker
    {
        private readonly FilesystemCache cache;
        private readonly Path file;

        public AttributesWorker(FilesystemCache cache, Path file)
        {
            this.cache = cache;
            this.file = file;
        }

        public object run(Session session) => ((AttributesFinder)session.getFeature(typeof(AttributesFinder))).find(file);
    }
}
