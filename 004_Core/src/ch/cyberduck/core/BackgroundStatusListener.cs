// Told when the queue, the indexer or a transfer of a mount changes its status (declared here as it names the product's queue and indexer states).
using ch.cyberduck.core.transfer;
using ch.renrinix.mountainduck.indexer;
using ch.renrinix.mountainduck.sync.queue;

namespace ch.cyberduck.core
{
    public interface BackgroundStatusListener
    {
        void refresh(DirectoryIndexer.Status status);

        void refresh(SyncQueue.Status status);

        void refresh(TransferProgress progress);
    }
}
