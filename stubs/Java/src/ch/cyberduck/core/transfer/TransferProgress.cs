// Stand-in for the ch.cyberduck core library (TransferProgress: bytes and files moved so far).
namespace ch.cyberduck.core.transfer
{
    public class TransferProgress
    {
        public TransferProgress(long transferred, long size)
        {
            this.transferred = transferred;
            this.size = size;
        }

        public readonly long transferred;

        public readonly long size;

        public string getProgress() => size > 0 ? $"{transferred} of {size} bytes ({transferred * 100 / size}%)" : $"{transferred} bytes";
    }
}
