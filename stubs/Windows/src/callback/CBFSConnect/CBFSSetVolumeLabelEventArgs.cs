// Stand-in for the CBFS Connect driver (the arguments of one of its events).
namespace callback.CBFSConnect
{
    public class CBFSSetVolumeLabelEventArgs : System.EventArgs
    {
        public string VolumeLabel { get; set; }

        public int ResultCode { get; set; }
    }
}
