// Stand-in for the core library's WPF layer: runs a worker on a session of the pool and hands its result to a callback on the UI thread;
// a failure goes to the controller's alert, whose Try Again runs the worker again.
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
        private readonly Controller controller;
        private readonly SessionPool pool;
        private readonly Worker worker;
        private readonly Action<T> callback;

        public NativeWorkerBackgroundAction(Controller controller, SessionPool pool, Worker worker, Action<T> callback)
        {
            this.controller = controller;
            this.pool = pool;
            this.worker = worker;
            this.callback = callback;
        }

        public object call()
        {
            while (true) {
                try {
                    return Run();
                } catch (BackgroundException e) {
                    if (!AlertCallbackFactory.get(controller).alert(pool.getHost(), e, new java.lang.StringBuilder())) {
                        return null;
                    }
                }
            }
        }

        private object Run()
        {
            var session = pool.borrow();
            BackgroundException failure = null;
            try {
                var result = worker.run(session);
                worker.cleanup(result);
                Done((T)result);
                return result;
            } catch (BackgroundException e) {
                failure = e;
                throw;
            } finally {
                pool.release(session, failure);
            }
        }

        // The result goes to the callback on the UI thread where there is one; a method of its own, so that WPF is loaded only for a result.
        private void Done(T result)
        {
            var dispatcher = System.Windows.Application.Current?.Dispatcher;
            if (dispatcher == null) {
                callback(result);
            } else {
                dispatcher.Invoke(() => callback(result));
            }
        }
    }
}
