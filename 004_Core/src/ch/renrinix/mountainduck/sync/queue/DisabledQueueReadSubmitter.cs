// Downloads nothing.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.sync.queue
{
    /// <summary>
    /// Ignores every request, so no download is ever queued through it.
    /// </summary>
    public class DisabledQueueReadSubmitter : QueueReadSubmitter
    {
        public void read(Local local, Path file)
        {
        }
    }
}
