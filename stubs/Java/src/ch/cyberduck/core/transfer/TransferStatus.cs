// Stand-in for the ch.cyberduck core library (TransferStatus: the state of a finished read or write).
namespace ch.cyberduck.core.transfer
{
    public class TransferStatus
    {
        private long length;

        public long getLength() => length;

        public TransferStatus setLength(long length)
        {
            this.length = length;
            return this;
        }
    }
}
