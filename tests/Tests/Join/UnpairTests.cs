/*
 * Checks that running UnpairBackgroundAction on a bookmark deletes the sync data directory that
 * SyncQueue.directory names for it. The test first creates that directory by opening and closing a
 * file history there.
 */
using System.IO;
using ch.cyberduck.core;
using ch.cyberduck.core.folder;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.history;
using ch.renrinix.mountainduck.sync.queue;

namespace Tests.Join;

// The action MountController queues when a deleted bookmark is disconnected.
public class UnpairTests
{
    [Fact]
    public void UnpairingRemovesTheSyncDataAMountLeftForTheBookmark()
    {
        SyncPreferences.Apply();
        var bookmark = new Host(new LocalFolderProtocol(), Directory.CreateTempSubdirectory("unpair-remote").FullName);
        var data = SyncQueue.directory(bookmark);
        // Opening and closing the history is expected to leave the directory on disk, and the next
        // assertion checks this. The final assertion would mean nothing if the directory never
        // existed.
        FileHistoryFactory.get(data).close();
        Assert.True(data.exists());

        new UnpairBackgroundAction(bookmark).call();

        Assert.False(data.exists());
    }
}
