// Stand-in for the CBFS Connect driver (the arguments of one of its events).
namespace callback.CBFSConnect
{
    public class CBFSSetFileAttributesEventArgs : System.EventArgs
    {
        public string FileName { get; set; }

        public System.DateTime CreationTime { get; set; }

        public System.DateTime LastAccessTime { get; set; }

        public System.DateTime LastWriteTime { get; set; }

        public int Attributes { get; set; }

        public nint FileContext { get; set; }

        public long HandleInfo { get; set; }

        public int ResultCode { get; set; }
    }
}
