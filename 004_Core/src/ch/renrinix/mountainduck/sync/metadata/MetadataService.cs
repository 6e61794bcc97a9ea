// The metadata kept for each file of a sync folder.
namespace ch.renrinix.mountainduck.sync.metadata
{
    public interface MetadataService
    {
    }
}
