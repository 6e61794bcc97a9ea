// Stand-in for the CBFS Connect driver (the arguments of one of its events).
namespace callback.CBFSConnect
{
    public class CBFSWriteFileEventArgs : System.EventArgs
    {
        public string FileName { get; set; }

        public long Position { get; set; }

        public nint Buffer { get; set; }

        public int BytesToWrite { get; set; }

        public int BytesWritten { get; set; }

        public nint FileContext { get; set; }

        public long HandleInfo { get; set; }

        public int ResultCode { get; set; }
    }
}
