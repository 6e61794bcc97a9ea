// Stand-in for the CBFS Connect driver (the arguments of one of its events).
namespace callback.CBFSConnect
{
    public class CBFSGetFileInfoEventArgs : System.EventArgs
    {
        public string FileName { get; set; }

        public bool FileExists { get; set; }

        public string RealFileName { get; set; }

        public System.DateTime CreationTime { get; set; }

        public System.DateTime LastAccessTime { get; set; }

        public System.DateTime LastWriteTime { get; set; }

        public long Size { get; set; }

        public long AllocationSize { get; set; }

        public long FileId { get; set; }

        public long Attributes { get; set; }
    }
}
