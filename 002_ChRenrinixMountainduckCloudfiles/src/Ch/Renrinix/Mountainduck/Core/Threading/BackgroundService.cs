// A long-running service: StartAsync runs ExecuteAsync in the background, StopAsync cancels it and waits for it to end.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ch.Renrinix.Mountainduck.Core.Threading
{
    public abstract class BackgroundService : IHostedService, IDisposable
    {
        private Task executing;
        private CancellationTokenSource stopping;

        protected abstract Task ExecuteAsync(CancellationToken stoppingToken);

        public virtual Task StartAsync(CancellationToken cancellationToken)
        {
            // Linking to the caller's token lets either that token or StopAsync cancel
            // ExecuteAsync through one token.
            stopping = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            // Task.Run keeps any synchronous start of ExecuteAsync off the caller's thread, so
            // StartAsync returns at once.
            executing = Task.Run(() => ExecuteAsync(stopping.Token));
            return Task.CompletedTask;
        }

        public virtual async Task StopAsync(CancellationToken cancellationToken)
        {
            if (executing == null)
            {
                return;
            }
            try
            {
                // Cancel sits in try so that the wait below still runs if a cancellation callback
                // throws.
                stopping.Cancel();
            }
            finally
            {
                var cancelled = new TaskCompletionSource<object>();
                using (cancellationToken.Register(s => ((TaskCompletionSource<object>)s).TrySetCanceled(), cancelled))
                {
                    // Waits until ExecuteAsync ends or the caller's token fires, whichever comes
                    // first. WhenAny hands back the finished task without awaiting it, so a fault
                    // or cancellation in ExecuteAsync is not rethrown here.
                    await Task.WhenAny(executing, cancelled.Task).ConfigureAwait(false);
                }
            }
        }

        public virtual void Dispose()
        {
            // Only signals cancellation and does not wait for ExecuteAsync. Before StartAsync runs
            // this does nothing.
            stopping?.Cancel();
        }
    }
}
