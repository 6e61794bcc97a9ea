/*
 * Borrows a session from the pool at construction and releases it with a null error on Dispose, so
 * a using declaration bounds the borrow to its scope.
 */
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.windows.Interop
{
    public ref struct AutoReleaseSession
    {
        private readonly FilesystemSessionPool pool;
        public Session Session { get; }

        public AutoReleaseSession(FilesystemSessionPool pool)
        {
            this.pool = pool;
            Session = pool.borrow();
        }


        public void Dispose()
        {
            pool.release(Session, (BackgroundException) null);
        }
    }
}
