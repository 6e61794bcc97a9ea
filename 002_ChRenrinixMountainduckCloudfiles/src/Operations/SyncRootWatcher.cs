/*
 * Watches a sync root tree with FileSystemWatcherEx and forwards every notification, errors
 * included, into an unbounded channel exposed through Reader. Each notification is paired with the
 * tick count at which it arrived. StartAsync must run before StopAsync, because StopAsync relies
 * on the token source that StartAsync creates. StopAsync stops the watcher, completes the channel
 * and waits for readers to drain it.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using ch.cyberduck.core.preferences;
using Ch.Renrinix.Mountainduck.Core.Threading;
using org.apache.logging.log4j;
using File = System.IO.File;

namespace Ch.Renrinix.Mountainduck.Cloudfiles.Operations;

#pragma warning disable CS8601

class SyncRootWatcher : IHostedService
{
    private readonly Channel<(int Timestamp, EventArgs Event)> channel = Channel.CreateUnbounded<(int, EventArgs)>();

    private readonly string path;
    
    private readonly FileSystemWatcherEx watcher;

    private CancellationTokenSource? stoppingCts;

    public SyncRootWatcher(string path)
    {
        this.path = path;
        // Watches recursively, with the internal buffer size read from the
        // cfapi.filesystemwatcher.buffer preference.
        watcher = new()
        {
            IncludeSubdirectories = true,
            InternalBufferSize = PreferencesFactory.get().getInteger("cfapi.filesystemwatcher.buffer")
        };
        watcher.Notified += OnNotified;
    }

    public ChannelReader<(int Timestamp, EventArgs Event)> Reader => channel;

    private void OnNotified(object sender, EventArgs e)
    {
        // An ErrorEventArgs notification is still queued so that readers see it; after that the
        // watcher is disabled and re-enabled.
        bool reset = e is ErrorEventArgs;
        // Writes to an unbounded channel succeed until the writer is completed, so notifications
        // arriving after StopAsync are dropped.
        channel.Writer.TryWrite((Environment.TickCount, e));
        if (reset)
        {
            // restart watcher for new event
            watcher.EnableRaisingEvents = false;
            watcher.EnableRaisingEvents = true;
        }
    }

    public Task StartAsync(CancellationToken cancellationToken = default)
    {
        stoppingCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        watcher.Path = path;
        watcher.EnableRaisingEvents = true;
        return Task.CompletedTask;
    }

    public async Task StopAsync(CancellationToken cancellationToken = default)
    {
        watcher.EnableRaisingEvents = false;
        stoppingCts!.Cancel();
        stoppingCts.Dispose();
        channel.Writer.Complete();

        // wait until all notifications are read or the token is canceled
        var tcs = new TaskCompletionSource<object?>();
        // Cancelling the token cancels tcs, which lets WhenAny return without waiting for unread
        // events. WhenAny returns the cancelled task rather than rethrowing its cancellation.
        using (cancellationToken.Register(static (s) => ((TaskCompletionSource<object?>)s).SetCanceled(), tcs))
        {
            await Task.WhenAny(channel.Reader.Completion, tcs.Task).ConfigureAwait(false);
        }
    }
}
