// Stand-in for the CBFS Connect driver (the arguments of one of its events).
namespace callback.CBFSConnect
{
    public class CBFSGetFileNameByFileIdEventArgs : System.EventArgs
    {
        public long FileId { get; set; }

        public string FilePath { get; set; }
    }
}
