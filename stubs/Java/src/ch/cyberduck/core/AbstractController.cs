// Stand-in for the ch.cyberduck core library (a controller that runs background work on the thread pool and UI work on its UI thread).
using System.Threading.Tasks;
using ch.cyberduck.core.threading;

namespace ch.cyberduck.core
{
    public abstract class AbstractController : Controller
    {
        private static readonly org.apache.logging.log4j.Logger Log = org.apache.logging.log4j.LogManager.getLogger("AbstractController");

        public abstract void invoke(MainAction runnable, bool wait);

        /// <summary>
        /// Runs only action.call on the .NET thread pool; the library's controller also runs the
        /// action's prepare, finish and cleanup steps around it.
        /// </summary>
        public java.util.concurrent.Future background(BackgroundAction action) => new TaskFuture(Task.Run(action.call));

        public void message(string message) => Log.info(message);

        private sealed class TaskFuture : java.util.concurrent.Future
        {
            private readonly Task<object> task;

            public TaskFuture(Task<object> task)
            {
                this.task = task;
            }

            public object get()
            {
                try
                {
                    return task.GetAwaiter().GetResult();
                }
                catch (System.Exception e)
                {
                    throw new java.util.concurrent.ExecutionException(e.Message, e);
                }
            }

            public bool isDone() => task.IsCompleted;
        }
    }
}
