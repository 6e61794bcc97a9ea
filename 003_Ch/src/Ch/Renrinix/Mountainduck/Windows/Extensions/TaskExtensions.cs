/*
 * Helpers for background tasks and ReactiveUI commands.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using org.apache.logging.log4j;

namespace ch.renrinix.mountainduck.windows.Extensions
{
    public static class TaskExtensions
    {
        public static void FireAndForget(this Task task, Logger logger)
        {
            // A null task is ignored; only faulted tasks are logged, while success and
            // cancellation pass silently.
            task?.ContinueWith(t => logger.error("Background task failed", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Takes the first CanExecute value; if it is false, the command is skipped and
        /// default(TResult) is emitted. Nothing runs until the result is subscribed.
        /// </summary>
        public static IObservable<TResult> ExecuteIfPossible<TParam, TResult>(this ReactiveCommand<TParam, TResult> command) =>
            command.CanExecute.FirstAsync().SelectMany(can => can ? command.Execute() : Observable.Return(default(TResult)));
    }
}
