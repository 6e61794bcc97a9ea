// The connection to a bookmark's remote storage that a filesystem's operations share; opened on first use.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    public class FilesystemSessionPool : ch.cyberduck.core.pool.SessionPool
    {
        private readonly Host bookmark;
        /// <summary>
        /// One shared session, created on first borrow and guarded by locking on the pool instance.
        /// </summary>
        private Session session;
        private readonly ch.cyberduck.core.vault.VaultRegistry registry = new ch.cyberduck.core.vault.DefaultVaultRegistry();

        public FilesystemSessionPool(Host bookmark)
        {
            this.bookmark = bookmark;
        }

        public Host getHost() => bookmark;

        public Session borrow()
        {
            lock (this)
            {
                session ??= bookmark.getProtocol().createSession(bookmark);
                // A closed or dropped session is reopened here, so a borrower gets a connected
                // session or the failure from open.
                if (!session.isConnected())
                {
                    session.open();
                }
                return session;
            }
        }

        public ch.cyberduck.core.vault.VaultRegistry getVaultRegistry() => registry;

        /// <summary>
        /// Borrows first, so the session is connected before its feature is read.
        /// </summary>
        public T Feature<T>() => (T)borrow().getFeature(typeof(T));

        /// <summary>
        /// Does nothing: the shared session stays open for the next borrower.
        /// </summary>
        public void release(Session session)
        {
        }

        public void release(Session session, ch.cyberduck.core.exception.BackgroundException failure)
        {
            if (failure != null)
            {
                // A failure closes and drops the session, so the next borrow creates and opens a
                // fresh one.
                shutdown();
            }
        }

        public object @await(SessionWorker worker)
        {
            var session = borrow();
            try
            {
                return worker.run(session);
            }
            finally
            {
                // The session stays open after the worker returns or throws.
                release(session);
            }
        }

        public void shutdown()
        {
            lock (this)
            {
                session?.close();
                session = null;
            }
        }
    }
}
