// The calls that keep the local cache of a sync folder in step with the remote.
namespace ch.renrinix.mountainduck.sync.cache
{
    public interface CacheCallbacks : CacheFindCallback, CacheAddCallback, CacheDeleteCallback, CacheTruncateCallback, CacheInvalidateCallback,
        CacheAttributesCallback, CachePlaceholderCallback, CacheRenameCallback
    {
    }
}
