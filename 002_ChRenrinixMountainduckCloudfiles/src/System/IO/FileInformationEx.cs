// The file facts a watcher event carries (file id, parent id, size, times, attributes), read when the event arrives.
namespace System.IO
{
    public sealed class FileInformationEx
    {
        public long FileId { get; init; }
        public long ParentId { get; init; }
        public long Size { get; init; }
        public DateTime CreationTime { get; init; }
        public DateTime LastAccessTime { get; init; }
        public DateTime LastModificationTime { get; init; }
        public DateTime LastChangeTime { get; init; }
        public FileAttributes Attributes { get; init; }
    }
}
