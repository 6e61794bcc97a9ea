// Stand-in for the ch.cyberduck core library: a job run on a session of a bookmark, with a result handed to cleanup.
namespace ch.cyberduck.core.worker
{
    public abstract class Worker
    {
        public abstract object run(Session session);

        public virtual void cleanup(object result)
        {
        }
    }
}
