/*
 * Holds file system events behind one lock and releases them in queue order once they are old
 * enough. The AutoResetEvent syncEvent serves as a mutex: each public method waits on it with a
 * timeout or a cancellation token and sets it again in finally, but only if it got it. Get drains
 * every queued event. GetWindow and GetWindowAsync drain only events at least DebounceWindow older
 * than the caller's timestamp. Enumerate removes each node as it is yielded and keeps the
 * per-file-id links and the fileIdEvent map in step.
 */
namespace Ch.Renrinix.Mountainduck.Cloudfiles.Operations.Internal;

using System.Runtime.CompilerServices;

public partial class FileSystemEventQueue(string directory, int debounceWindow)
{
    private readonly string directory = directory;
    private readonly LinkedList<FileIdNode> eventQueue = [];
    private readonly Dictionary<long, FileIdNode> fileIdEvent = [];
    /// <summary>
    /// Starting signaled means the first WaitOne succeeds at once; after that, a WaitOne that
    /// succeeds holds the lock until the matching Set.
    /// </summary>
    private readonly AutoResetEvent syncEvent = new(initialState: true);

    public int DebounceWindow { get; } = debounceWindow;

    public bool Empty => this.eventQueue.Count == 0;

    /// <summary>
    /// Returns false and adds nothing when the lock cannot be taken within millisecondsTimeout.
    /// </summary>
    public bool AddEvent(FileSystemExEventArgs fileSystemEventArgs, int timestamp, int millisecondsTimeout)
    {
        var acquired = false;
        try
        {
            acquired = this.syncEvent.WaitOne(millisecondsTimeout);
            if (!acquired)
            {
                return false;
            }

            this.AddInternal(fileSystemEventArgs, timestamp);
            return true;
        }
        finally
        {
            if (acquired)
            {
                this.syncEvent.Set();
            }
        }
    }

    public async Task<bool> AddEventAsync(FileSystemExEventArgs fileSystemEventArgs, int timestamp, CancellationToken cancellationToken = default)
    {
        var acquired = false;
        try
        {
            acquired = await this.syncEvent.WaitOneAsync(cancellationToken).ConfigureAwait(false);
            if (!acquired)
            {
                return false;
            }

            this.AddInternal(fileSystemEventArgs, timestamp);
            return true;
        }
        finally
        {
            if (acquired)
            {
                this.syncEvent.Set();
            }
        }
    }

    /// <summary>
    /// As an iterator, this takes the lock only on the first MoveNext and holds it until
    /// enumeration ends or the enumerator is disposed, which blocks adders in the meantime. Events
    /// are removed as they are yielded, so stopping early leaves the rest queued. A null timestamp
    /// makes the debounce comparison false, so nothing stops the drain.
    /// </summary>
    public IEnumerable<FileSystemExEventArgs> Get(int millisecondsTimeout)
    {
        var acquired = false;
        try
        {
            acquired = this.syncEvent.WaitOne(millisecondsTimeout);
            if (!acquired)
            {
                yield break;
            }

            foreach (var node in this.Enumerate())
            {
                yield return node.Event;
            }
        }
        finally
        {
            if (acquired)
            {
                this.syncEvent.Set();
            }
        }
    }

    /// <summary>
    /// Example: with timestamp 1000 and DebounceWindow 200, an event stamped 700 (1000 - 700 = 300)
    /// is yielded, and one stamped 850 (difference 150) ends the enumeration.
    /// </summary>
    public IEnumerable<FileSystemExEventArgs> GetWindow(int timestamp, int millisecondsTimeout)
    {
        var acquired = false;
        try
        {
            acquired = this.syncEvent.WaitOne(millisecondsTimeout);
            if (!acquired)
            {
                yield break;
            }

            foreach (var node in this.Enumerate(timestamp))
            {
                yield return node.Event;
            }
        }
        finally
        {
            if (acquired)
            {
                this.syncEvent.Set();
            }
        }
    }

    /// <inheritdoc cref="GetWindow(int, int)"/>
    public async IAsyncEnumerable<FileSystemExEventArgs> GetWindowAsync(int timestamp, [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        var acquired = false;

        try
        {
            acquired = await this.syncEvent.WaitOneAsync(cancellationToken).ConfigureAwait(false);
            if (!acquired)
            {
                yield break;
            }

            foreach (var node in this.Enumerate(timestamp, cancellationToken))
            {
                yield return node.Event;
            }
        }
        finally
        {
            if (acquired)
            {
                this.syncEvent.Set();
            }
        }
    }

    /// <summary>
    /// The caller must already hold syncEvent, because this mutates eventQueue and fileIdEvent
    /// without locking.
    /// </summary>
    private IEnumerable<FileIdNode> Enumerate(int? timestamp = null, CancellationToken cancellationToken = default)
    {
        var head = this.eventQueue.First;
        while (head is not null && !cancellationToken.IsCancellationRequested && this.eventQueue.Count > 0)
        {
            var node = head;
            // Next is read before Remove because LinkedList.Remove detaches the node and clears
            // its Next.
            head = head.Next;

            var queueNode = node.Value;
            // When timestamp is null the subtraction yields null and the comparison is false.
            // Nodes after the first one still inside the window are not examined, even if they are
            // older.
            if (timestamp - queueNode.Timestamp < this.DebounceWindow)
            {
                // stop once we hit a timestamp close to the top of the queue
                break;
            }

            this.eventQueue.Remove(node);

            // remove as is getting enumerated
            if (queueNode.Next is null)
            {
                _ = this.fileIdEvent.Remove(queueNode.Event.FileInformation.FileId);
            }
            else
            {
                queueNode.Next.Previous = null;
            }

            yield return queueNode;
        }
    }

    private record FileIdNode(int Timestamp)
    {
        public int Timestamp { get; set; } = Timestamp;

        public required FileSystemExEventArgs Event { get; set; }

        public FileIdNode? Next { get; set; }

        public FileIdNode? Previous { get; set; }

        public LinkedListNode<FileIdNode>? List { get; set; }

        /// <summary>
        /// Walks Previous links recursively back to the earliest node still linked for the same
        /// file.
        /// </summary>
        public FileIdNode Head => this.Previous is not null ? this.Previous.Head : this;
    }
}
