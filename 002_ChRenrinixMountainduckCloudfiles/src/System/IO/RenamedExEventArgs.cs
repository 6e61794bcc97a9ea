// A rename with the file id and facts of the renamed item.
namespace System.IO
{
    public class RenamedExEventArgs : FileSystemExEventArgs
    {
        public RenamedExEventArgs(string directory, string name, string oldFullPath, FileInformationEx fileInformation)
            : base(WatcherChangeTypes.Renamed, directory, name, fileInformation, false)
        {
            OldFullPath = oldFullPath;
        }

        public string OldFullPath { get; }

        public override string ToString() => $"Renamed {OldFullPath} to {FullPath} (id {FileInformation.FileId})";
    }
}
