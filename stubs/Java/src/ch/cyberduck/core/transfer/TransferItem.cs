// Stand-in for the ch.cyberduck core library (TransferItem: a remote file with its local copy).
namespace ch.cyberduck.core.transfer
{
    public class TransferItem
    {
        public readonly Path remote;

        public readonly Local local;

        public TransferItem(Path remote, Local local)
        {
            this.remote = remote;
            this.local = local;
        }

        public override string ToString() => remote + " <-> " + local;
    }
}
