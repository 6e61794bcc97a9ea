// The queue of pending transfers of a sync folder.
namespace ch.renrinix.mountainduck.sync.queue
{
    public interface SyncQueue
    {
        public interface Listener
        {
        }
    }
}
