// Stand-in for the Cloud Files API wrapper (the shell's transfer status of an item).
namespace CfWrapper
{
    [System.Flags]
    public enum TransferStatus
    {
        None = 0, NeedsUpload = 1, NeedsDownload = 2, Transferring = 4, HasError = 0x10, EntirelyOnLine = 0x1000
    }
}
