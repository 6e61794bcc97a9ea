// Stand-in for the ch.cyberduck core library: runs a worker on a session of a pool and hands its result to the worker's cleanup.
using ch.cyberduck.core.exception;
using ch.cyberduck.core.pool;
using ch.cyberduck.core.worker;

namespace ch.cyberduck.core.threading
{
    public class WorkerBackgroundAction : BackgroundAction
    {
        private readonly Controller controller;
        private readonly SessionPool pool;
        private readonly Worker worker;

        public WorkerBackgroundAction(Controller controller, SessionPool pool, Worker worker)
        {
            this.controller = controller;
            this.pool = pool;
            this.worker = worker;
        }

        public object call()
        {
            var session = pool.borrow();
            object result;
            try
            {
                result = worker.run(session);
            }
            catch (BackgroundException e)
            {
                pool.release(session, e);
                throw;
            }
            pool.release(session, null);
            worker.cleanup(result);
            return result;
        }
    }
}
