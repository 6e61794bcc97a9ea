// Does not queue a download again for a file whose last download failed; that file waits for its retry.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.sync.metadata;

namespace ch.renrinix.mountainduck.sync.queue
{
    public class FailFastQueueReadSubmitter : QueueReadSubmitter
    {
        private readonly QueueReadSubmitter proxy;
        private readonly MetadataService metadata;

        public FailFastQueueReadSubmitter(QueueReadSubmitter proxy, MetadataService metadata)
        {
            this.proxy = proxy;
            this.metadata = metadata;
        }

        public void read(Local local, Path file)
        {
            if (metadata.read(file, MetadataStorage.Key.error) != null) return;
            proxy.read(local, file);
        }
    }
}
