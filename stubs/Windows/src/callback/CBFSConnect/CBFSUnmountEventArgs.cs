// Stand-in for the CBFS Connect driver (the arguments of one of its events).
namespace callback.CBFSConnect
{
    public class CBFSUnmountEventArgs : System.EventArgs
    {
    }
}
