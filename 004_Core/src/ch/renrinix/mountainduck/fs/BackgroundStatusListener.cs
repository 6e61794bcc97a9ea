// Told when the queue, the indexer or a transfer of a mount changes its status.
namespace ch.renrinix.mountainduck.fs
{
    public interface BackgroundStatusListener
    {
        void refresh(object status);
    }
}
