/*
 * Polls a FileSystemEventQueue in a loop and turns each event it yields into a FilesystemChange
 * appended to the shared ConcurrentObjectQueue. Each pass reads one window of events, requested
 * with the current tick count, and then sleeps before the next pass. The sleep doubles while
 * windows come back empty and drops back to its minimum as soon as a window yields events.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Ch.Renrinix.Mountainduck.Cloudfiles.Operations.Internal;
using Ch.Renrinix.Mountainduck.Core;
using Ch.Renrinix.Mountainduck.Core.Fs;
using Ch.Renrinix.Mountainduck.Core.Threading;
using ch.renrinix.mountainduck.sync.queue.tape;
using org.apache.logging.log4j;
using File = System.IO.File;

namespace Ch.Renrinix.Mountainduck.Cloudfiles.Operations;

#pragma warning disable CS8601

class ChangeQueueWorker : BackgroundService
{
    private static readonly Logger Log = LogManager.getLogger(typeof(ChangeQueueWorker).FullName);

    private FileSystemEventQueue queue;

    private ConcurrentObjectQueue changes;

    public ChangeQueueWorker(FileSystemEventQueue queue, ConcurrentObjectQueue changes)
    {
        this.queue = queue;
        this.changes = changes;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // Count of consecutive empty windows, capped at 4; it is the shift applied to the 50 ms
        // base delay.
        byte empty = 0;
        while (!stoppingToken.IsCancellationRequested)
        {
            bool any = false;
            await foreach (FileSystemExEventArgs args in queue.GetWindowAsync(Environment.TickCount, stoppingToken).ConfigureAwait(false))
            {
                any = true;
                // File and parent ids are converted with ToBookmark, the same conversion
                // BlockingLocalCacheSyncer applies to placeholder file ids, so both producers use
                // one identifier form.
                string? fileId = NTFSLocalAliasResolver.ToBookmark(args.FileInformation.FileId);
                var entry = new FilesystemChange(args.ChangeType, fileId, NTFSLocalAliasResolver.ToBookmark(args.FileInformation.ParentId),
                    null, args.FileInformation.Size, args.FileInformation.LastModificationTime,
                    args.FileInformation.LastChangeTime, args.FileInformation.LastAccessTime,
                    args.FileInformation.CreationTime, args.ContentChanged, (FileAttributes)args.FileInformation.Attributes, args.FullPath, (args as RenamedExEventArgs)?.OldFullPath,
                    false);
                // The size logged is the queue size before this entry is added.
                Log.debug($"Added {entry} to queue with size {changes.size()}");
                changes.add(entry!);
            }

            if (!any)
            {
                // async back-off
                empty = empty == 4 ? (byte)4 : ++empty;
            }
            else
            {
                empty = 0;
            }

            // The delay is 50 << empty: 0 gives 50 ms, then 100, 200, 400, and 800 ms from the
            // fourth empty window on. Cancelling the token ends the wait by throwing, which leaves
            // the loop.
            await Task.Delay(TimeSpan.FromMilliseconds(50 << empty), stoppingToken).ConfigureAwait(false);
        }
    }
}
