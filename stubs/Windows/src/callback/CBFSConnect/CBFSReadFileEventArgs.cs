// Stand-in for the CBFS Connect driver (the arguments of one of its events).
namespace callback.CBFSConnect
{
    public class CBFSReadFileEventArgs : System.EventArgs
    {
        public string FileName { get; set; }

        public long Position { get; set; }

        public nint Buffer { get; set; }

        public int BytesToRead { get; set; }

        public int BytesRead { get; set; }

        public nint FileContext { get; set; }

        public long HandleInfo { get; set; }

        public int ResultCode { get; set; }
    }
}
