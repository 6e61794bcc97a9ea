// Lists remote folders ahead of use for a sync folder.
namespace ch.renrinix.mountainduck.indexer
{
    public interface DirectoryIndexer
    {
    }
}
