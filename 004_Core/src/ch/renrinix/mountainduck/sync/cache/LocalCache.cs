// The local copies of remote files in a sync folder.
namespace ch.renrinix.mountainduck.sync.cache
{
    public interface LocalCache
    {
    }
}
