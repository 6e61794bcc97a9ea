// Stand-in for the CBFS Connect driver (the arguments of one of its events).
namespace callback.CBFSConnect
{
    public class CBFSCloseDirectoryEnumerationEventArgs : System.EventArgs
    {
        public string DirectoryName { get; set; }

        public nint EnumerationContext { get; set; }
    }
}
