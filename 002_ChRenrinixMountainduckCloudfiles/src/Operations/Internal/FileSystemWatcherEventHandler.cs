/*
 * Background loop that drains a channel of (timestamp, EventArgs) pairs until the channel
 * completes or the service is stopped. Each FileSystemExEventArgs is passed to the optional
 * EventLog and, if it has a name, added to the shared FileSystemEventQueue stamped with the pair's
 * integer. An ErrorEventArgs raises Reset. Other non-null types are only logged at debug level.
 */
namespace Ch.Renrinix.Mountainduck.Cloudfiles.Operations.Internal;

using System.Threading.Channels;
using org.apache.logging.log4j;
using Ch.Renrinix.Mountainduck.Core.Threading;

internal class FileSystemWatcherEventHandler : BackgroundService
{
    private static readonly Logger Log = LogManager.getLogger(typeof(FileSystemWatcherEventHandler).FullName);

    private readonly FileSystemEventQueue store;
    private readonly ChannelReader<(int, EventArgs)> eventSource;

    public event EventHandler<ErrorEventArgs>? Reset;

    public IFileSystemEventLog? EventLog { get; set; }

    public FileSystemWatcherEventHandler(FileSystemEventQueue store, ChannelReader<(int, EventArgs)> eventSource)
    {
        this.store = store;
        this.eventSource = eventSource;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        try
        {
            while (true)
            {
                // Items that are already available are taken without awaiting. Waiting happens
                // only when TryRead finds nothing.
                if (this.eventSource.TryRead(out var item))
                {
                    try
                    {
                        switch (item.Item2)
                        {
                            case FileSystemExEventArgs args:
                                this.EventLog?.Record(args);
                                if (args.Name is null)
                                {
                                    Log.warn("Skipping bogus event with empty name: {}", item);
                                    // This continue applies to the while loop, so a nameless event
                                    // skips the queue and the next item is read.
                                    continue;
                                }

                                // A false result means the queue lock was not obtained, and the
                                // event is dropped after a warning.
                                if (!await this.store.AddEventAsync(args, item.Item1, cancellationToken: stoppingToken).ConfigureAwait(false))
                                {
                                    Log.warn("Failed adding event to queue.");
                                }

                                break;
                            case ErrorEventArgs err:
                                this.Reset?.Invoke(this, err);
                                break;
                            case null:
                                break;
                            default:
                                if (Log.isDebugEnabled())
                                {
                                    Log.debug($"Encountered Event: {item.Item2.GetType().Name}, {item.Item2}");
                                }

                                break;
                        }
                    }
                    catch (Exception exc) when (exc is not OperationCanceledException)
                    {
                        Log.warn("Unexpected", exc);
                    }

                    continue;
                }
                else if (this.eventSource.Count > 0 || await this.eventSource.WaitToReadAsync(stoppingToken).ConfigureAwait(false))
                {
                    continue;
                }

                break;
            }
        }
        catch (OperationCanceledException)
        {
            Log.debug("Shutting down.");
        }
    }
}
