// Stand-in for the CBFS Connect driver (the arguments of one of its events).
namespace callback.CBFSConnect
{
    public class CBFSDeleteFileEventArgs : System.EventArgs
    {
        public string FileName { get; set; }

        public int ResultCode { get; set; }
    }
}
