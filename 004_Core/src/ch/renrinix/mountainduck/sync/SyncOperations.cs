// The sync steps run for the files of a sync folder.
namespace ch.renrinix.mountainduck.sync
{
    public interface SyncOperations
    {
    }
}
