// Asks for the content of a remote file to be downloaded into its local item.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.sync.queue
{
    public interface QueueReadSubmitter
    {
        void read(Local local, Path file);
    }
}
