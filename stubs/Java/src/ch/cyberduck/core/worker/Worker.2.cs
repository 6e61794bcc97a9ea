// Stand-in for the ch.cyberduck core library: a worker whose result has a known type.
namespace ch.cyberduck.core.worker
{
    public abstract class Worker<T> : Worker
    {
        public abstract T execute(Session session);

        public sealed override object run(Session session) => execute(session);
    }
}
