// Stand-in for the CBFS Connect driver (the arguments of one of its events).
namespace callback.CBFSConnect
{
    public class CBFSIsDirectoryEmptyEventArgs : System.EventArgs
    {
        public string DirectoryName { get; set; }

        public bool IsEmpty { get; set; }

        public int ResultCode { get; set; }
    }
}
