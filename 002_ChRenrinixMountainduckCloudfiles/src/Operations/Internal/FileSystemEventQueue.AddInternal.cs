namespace Ch.Renrinix.Mountainduck.Cloudfiles.Operations.Internal;

public partial class FileSystemEventQueue
{
    /// <summary>
    /// Appends the event behind the newest pending event of the same file id. A change that
    /// follows a pending create or change of that file is folded into it (a create then delete
    /// becomes Created|Deleted), and the folded node moves to the tail with the new timestamp.
    /// </summary>
    private void AddInternal(FileSystemExEventArgs e, int timestamp)
    {
        var fileId = e.FileInformation.FileId;
        if (fileId != 0 && this.fileIdEvent.TryGetValue(fileId, out var last) && last.Event is not RenamedExEventArgs)
        {
            var pending = last.Event.ChangeType;
            FileSystemExEventArgs? merged = (pending, e.ChangeType) switch
            {
                (WatcherChangeTypes.Created, WatcherChangeTypes.Changed) => Fold(WatcherChangeTypes.Created, e, true),
                (WatcherChangeTypes.Changed, WatcherChangeTypes.Changed) => Fold(WatcherChangeTypes.Changed, e, e.ContentChanged || last.Event.ContentChanged),
                (WatcherChangeTypes.Created, WatcherChangeTypes.Deleted) => Fold(WatcherChangeTypes.Created | WatcherChangeTypes.Deleted, last.Event, false),
                (WatcherChangeTypes.Changed, WatcherChangeTypes.Deleted) => e,
                _ => null
            };
            if (merged is not null)
            {
                last.Event = merged;
                last.Timestamp = timestamp;
                this.eventQueue.Remove(last.List!);
                last.List = this.eventQueue.AddLast(last);
                return;
            }
        }

        var node = new FileIdNode(timestamp) { Event = e };
        if (fileId != 0)
        {
            if (this.fileIdEvent.TryGetValue(fileId, out var previous))
            {
                previous.Next = node;
                node.Previous = previous;
            }
            this.fileIdEvent[fileId] = node;
        }
        node.List = this.eventQueue.AddLast(node);
    }

    private static FileSystemExEventArgs Fold(WatcherChangeTypes type, FileSystemExEventArgs e, bool contentChanged) =>
        new(type, global::System.IO.Path.GetDirectoryName(e.FullPath)!, e.Name!, e.FileInformation, contentChanged);
}
