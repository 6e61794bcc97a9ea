// A sync folder is busy while its queue is paused, else mounted (a queue with nothing to do reports stopped; the operations tell a closed
// sync folder).
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.sync.queue
{
    public class SyncQueueMountStatus : MountStatus
    {
        private readonly SyncQueue queue;

        public SyncQueueMountStatus(SyncQueue queue)
        {
            this.queue = queue;
        }

        public Filesystem.State getMountStatus()
        {
            var status = queue.getStatus();
            if (status == SyncQueue.Status.running || status == SyncQueue.Status.stopped) return Filesystem.State.mounted;
            return Filesystem.State.busy;
        }
    }
}
