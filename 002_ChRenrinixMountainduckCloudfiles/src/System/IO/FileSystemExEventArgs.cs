// A file system change with the file id and facts of the item it concerns.
namespace System.IO
{
    public class FileSystemExEventArgs : FileSystemEventArgs
    {
        public FileSystemExEventArgs(WatcherChangeTypes changeType, string directory, string name, FileInformationEx fileInformation, bool contentChanged)
            : base(changeType, directory, name)
        {
            FileInformation = fileInformation;
            ContentChanged = contentChanged;
        }

        public FileInformationEx FileInformation { get; }

        public bool ContentChanged { get; }

        public override string ToString() => $"{ChangeType} {FullPath} (id {FileInformation.FileId}, size {FileInformation.Size})";
    }
}
