// A piece of work run on a session borrowed from a pool.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    public interface SessionWorker
    {
        object run(Session session);
    }
}
