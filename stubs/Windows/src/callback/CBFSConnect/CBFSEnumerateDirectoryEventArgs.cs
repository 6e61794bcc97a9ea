// Stand-in for the CBFS Connect driver (the arguments of one of its events).
namespace callback.CBFSConnect
{
    public class CBFSEnumerateDirectoryEventArgs : System.EventArgs
    {
        public string DirectoryName { get; set; }

        public string Mask { get; set; }

        public bool Restart { get; set; }

        public nint EnumerationContext { get; set; }

        public bool FileFound { get; set; }

        public string FileName { get; set; }

        public System.DateTime CreationTime { get; set; }

        public System.DateTime LastAccessTime { get; set; }

        public System.DateTime LastWriteTime { get; set; }

        public long Size { get; set; }

        public long AllocationSize { get; set; }

        public long FileId { get; set; }

        public long Attributes { get; set; }

        public int ResultCode { get; set; }
    }
}
