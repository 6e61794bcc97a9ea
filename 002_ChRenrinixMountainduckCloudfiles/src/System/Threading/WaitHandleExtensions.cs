// Waits for a wait handle without blocking a thread.
namespace System.Threading
{
    public static class WaitHandleExtensions
    {
        public static System.Threading.Tasks.Task<bool> WaitOneAsync(this WaitHandle handle, CancellationToken cancellationToken = default)
        {
            // Continuations run asynchronously, so completing the task from the wait callback does
            // not run caller code on a thread pool thread.
            var completion = new System.Threading.Tasks.TaskCompletionSource<bool>(System.Threading.Tasks.TaskCreationOptions.RunContinuationsAsynchronously);
            var registration = ThreadPool.RegisterWaitForSingleObject(handle, (state, timedOut) =>
            {
                // With an infinite timeout and a single execution, the callback fires once, when
                // the handle is signalled. If the task was already cancelled, the signal that the
                // wait consumed from an event is given back by setting it again.
                if (!((System.Threading.Tasks.TaskCompletionSource<bool>)state).TrySetResult(!timedOut) && !timedOut) (handle as EventWaitHandle)?.Set();
            }, completion, Timeout.Infinite, true);
            var cancel = cancellationToken.Register(() =>
            {
                completion.TrySetCanceled(cancellationToken);
            });
            // However the task ends, the cancellation registration and the thread pool wait are
            // both released.
            completion.Task.ContinueWith(_ => { cancel.Dispose(); registration.Unregister(null); }, System.Threading.Tasks.TaskScheduler.Default);
            return completion.Task;
        }
    }
}
