// Stand-in for the ch.cyberduck core library: lends the sessions of a bookmark.
using ch.cyberduck.core.exception;

namespace ch.cyberduck.core.pool
{
    public interface SessionPool
    {
        Host getHost();

        Session borrow();

        void release(Session session, BackgroundException failure);
    }
}
