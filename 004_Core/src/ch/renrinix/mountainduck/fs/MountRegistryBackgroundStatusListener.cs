using ch.cyberduck.core;
using ch.cyberduck.core.transfer;
using ch.renrinix.mountainduck.indexer;
using ch.renrinix.mountainduck.sync.queue;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// Hands the status changes of mounted filesystems on to one listener, such as the sync menu.
    /// </summary>
    public class MountRegistryBackgroundStatusListener : BackgroundStatusListener
    {
        private readonly BackgroundStatusListener @delegate;

        public MountRegistryBackgroundStatusListener(BackgroundStatusListener @delegate)
        {
            this.@delegate = @delegate;
        }

        public void refresh(DirectoryIndexer.Status status) => @delegate.refresh(status);

        public void refresh(SyncQueue.Status status) => @delegate.refresh(status);

        public void refresh(TransferProgress progress) => @delegate.refresh(progress);
    }
}
