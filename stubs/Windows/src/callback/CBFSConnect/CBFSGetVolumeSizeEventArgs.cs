// Stand-in for the CBFS Connect driver (the arguments of one of its events).
namespace callback.CBFSConnect
{
    public class CBFSGetVolumeSizeEventArgs : System.EventArgs
    {
        public long TotalSectors { get; set; }

        public long AvailableSectors { get; set; }

        public int ResultCode { get; set; }
    }
}
