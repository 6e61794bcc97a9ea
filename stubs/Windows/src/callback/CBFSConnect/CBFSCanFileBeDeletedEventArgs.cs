// Stand-in for the CBFS Connect driver (the arguments of one of its events).
namespace callback.CBFSConnect
{
    public class CBFSCanFileBeDeletedEventArgs : System.EventArgs
    {
        public string FileName { get; set; }

        public bool CanBeDeleted { get; set; }
    }
}
