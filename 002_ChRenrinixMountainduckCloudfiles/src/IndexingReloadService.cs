/*
 * Reindexes directories after a change report. With no changes it indexes the given path itself.
 * Otherwise it indexes each changed entry that is a directory. Each run uses a new
 * DefaultIndexerCallback with a disabled queue read submitter and fail-fast cache callbacks built
 * from the filesystem's cache callbacks, metadata service and operations queue.
 */
using Ch.Cyberduck.Core;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.queue;
using ch.renrinix.mountainduck.service;
using java.util;

namespace Ch.Renrinix.Mountainduck.Cloudfiles;

public class IndexingReloadService : ReloadService
{
    private readonly Filesystem _fs;

    public IndexingReloadService(Filesystem fs)
    {
        _fs = fs;
    }

    public void reload(ch.cyberduck.core.Path p, ch.cyberduck.core.Local l, Map changes)
    {
        var changeMap = Utils.ConvertFromJavaMap<ch.cyberduck.core.Path, ReloadService.Change>(changes);
        // An empty change map means reindex p itself. In a non-empty map, entries that are not
        // directories are skipped, so a map holding only file changes reindexes nothing.
        if (changeMap.Count == 0)
        {
            new DefaultIndexerCallback(_fs).index(p, new DisabledQueueReadSubmitter(), new FailFastCacheCallbacks(_fs.getCacheCallbacks(), _fs.getMetadataService(), _fs.getOperations().getQueue()));
            return;
        }
        foreach (var entry in changeMap)
        {
            if (entry.Key.isDirectory())
            {
                new DefaultIndexerCallback(_fs).index(entry.Key, new DisabledQueueReadSubmitter(), new FailFastCacheCallbacks(_fs.getCacheCallbacks(), _fs.getMetadataService(), _fs.getOperations().getQueue()));
            }
        }
    }

    public void reload(ch.cyberduck.core.Path selected, ch.cyberduck.core.Local l)
    {
        ReloadService.__DefaultMethods.reload(this, selected, l);
    }
}
