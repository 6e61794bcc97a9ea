// Stand-in for the CBFS Connect driver (the arguments of one of its events).
namespace callback.CBFSConnect
{
    public class CBFSCreateFileEventArgs : System.EventArgs
    {
        public string FileName { get; set; }

        public int DesiredAccess { get; set; }

        public int Attributes { get; set; }

        public nint FileContext { get; set; }

        public long HandleInfo { get; set; }

        public int ResultCode { get; set; }
    }
}
