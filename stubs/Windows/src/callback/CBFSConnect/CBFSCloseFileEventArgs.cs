// Stand-in for the CBFS Connect driver (the arguments of one of its events).
namespace callback.CBFSConnect
{
    public class CBFSCloseFileEventArgs : System.EventArgs
    {
        public string FileName { get; set; }

        public bool PendingDeletion { get; set; }

        public nint FileContext { get; set; }

        public int ResultCode { get; set; }
    }
}
