// Stand-in for the core library's WPF layer: runs a worker on a session of the pool and hands its result to a callback on the UI thread.
using System;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.pool;
using ch.cyberduck.core.threading;
using ch.cyberduck.core.worker;

namespace Ch.Cyberduck.Core.Refresh.Model
{
    public class NativeWorkerBackgroundAction<T> : BackgroundAction
    {
        private readonly SessionPool pool;
        private readonly Worker worker;
        private readonly Action<T> callback;

        public NativeWorkerBackgroundAction(Controller controller, SessionPool pool, Worker worker, Action<T> callback)
        {
            this.pool = pool;
            this.worker = worker;
            this.callback = callback;
        }

        public object call()
        {
            var session = pool.borrow();
            BackgroundException failure = null;
            try {
                var result = worker.run(session);
                worker.cleanup(result);
                var dispatcher = System.Windows.Application.Current?.Dispatcher;
                if (dispatcher == null) {
                    callback((T)result);
                } else {
                    dispatcher.Invoke(() => callback((T)result));
                }
                return result;
            } catch (BackgroundException e) {
                failure = e;
                throw;
            } finally {
                pool.release(session, failure);
            }
        }
    }
}
