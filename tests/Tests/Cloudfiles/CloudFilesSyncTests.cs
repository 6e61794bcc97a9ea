/*
 * Runs a Cloud Files sync root against a local folder used as the remote, both set up by
 * SyncFolderTest together with fs, bookmark and the helpers used here. Local edits in root must
 * reach the remote, and remote files appear as placeholders that hydrate when asked through fs.Api
 * or when pinned. A refused upload is marked and retried, and the mount registry reports sync
 * status, queue state and history. The work runs on the sync queue apart from the test thread, so
 * every check waits with Until on a condition instead of asserting at once.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CfWrapper;
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.history;
using ch.renrinix.mountainduck.sync.metadata;
using ch.renrinix.mountainduck.sync.queue;
using Path = ch.cyberduck.core.Path;

namespace Tests.Cloudfiles;

public class CloudFilesSyncTests : SyncFolderTest
{
    [Fact]
    public void FilesWrittenRenamedAndDeletedInTheSyncRootReachTheRemoteAndPlaceholdersHydrate()
    {
        File.WriteAllText(System.IO.Path.Combine(root, "new.txt"), "local bytes");
        // The wait checks both presence and content, so a file that exists but lacks its bytes
        // does not end it.
        Until(() => File.Exists(System.IO.Path.Combine(remote, "new.txt")) && File.ReadAllText(System.IO.Path.Combine(remote, "new.txt")) == "local bytes");

        File.Move(System.IO.Path.Combine(root, "new.txt"), System.IO.Path.Combine(root, "renamed.txt"));
        // A rename must both add the new name on the remote and remove the old one.
        Until(() => File.Exists(System.IO.Path.Combine(remote, "renamed.txt")) && !File.Exists(System.IO.Path.Combine(remote, "new.txt")));

        File.Delete(System.IO.Path.Combine(root, "renamed.txt"));
        Until(() => !File.Exists(System.IO.Path.Combine(remote, "renamed.txt")));

        File.WriteAllText(System.IO.Path.Combine(remote, "remote.txt"), "remote bytes");
        // The placeholder records 12 bytes, the size of "remote bytes", and before hydration it is
        // only partly present on disk.
        var local = Placeholder("remote.txt", 12);
        PlaceholderState state = default;
        // A null result is the success case, and only then is the state flag checked.
        Assert.Null(CloudFiles.GetPlaceholderState(local, ref state));
        Assert.True(state.HasFlag(PlaceholderState.Partial));

        // Hydration fetches the remote bytes, after which the file reads in full and fs counts it
        // as fully hydrated.
        fs.Api.Hydrate(local);

        Assert.Equal("remote bytes", File.ReadAllText(local));
        Assert.True(fs.IsFullyHydrated(LocalFactory.get(local)));
    }

    [Fact]
    public void AnUploadRefusedByTheRemoteIsMarkedFailedAndSentAgainOnceTheRemoteAcceptsIt()
    {
        // A folder with the same name on the remote makes the upload of blocked.txt fail.
        Directory.CreateDirectory(System.IO.Path.Combine(remote, "blocked.txt"));
        File.WriteAllText(System.IO.Path.Combine(root, "blocked.txt"), "second try");
        var file = new Path("/blocked.txt", java.util.EnumSet.of(AbstractPath.Type.file));
        // The failure is kept as error metadata for the path, and the file's status turns to
        // error.
        Until(() => fs.getMetadataService().read(file, MetadataStorage.Key.error) != null);
        Assert.Equal(FileStatusService.SyncState.error, fs.getStatus(file).getState());

        // Removing the folder lets a later attempt succeed without any change to the local file,
        // and the error metadata is cleared after that.
        Directory.Delete(System.IO.Path.Combine(remote, "blocked.txt"));

        Until(() => File.Exists(System.IO.Path.Combine(remote, "blocked.txt")) && File.ReadAllText(System.IO.Path.Combine(remote, "blocked.txt")) == "second try");
        Until(() => fs.getMetadataService().read(file, MetadataStorage.Key.error) == null);
    }

    [Fact]
    public void AFolderListingAskedForByABlacklistedAppIsRefused()
    {
        // The listing callback must answer with exactly this refusal status.
        Assert.Equal(0xC00004D1u, fs.Api.RaiseFetchPlaceholders(root));
    }

    [Fact]
    public void HydrationRestartsWithTheRemoteSizeWhenTheRemoteFileChangedSinceThePlaceholderWasMade()
    {
        File.WriteAllText(System.IO.Path.Combine(remote, "grown.txt"), "grown on the server");
        // The placeholder claims 5 bytes while the remote holds 19, and hydration must deliver all
        // 19 rather than stop at the placeholder's size.
        var local = Placeholder("grown.txt", 5);

        fs.Api.Hydrate(local);

        Assert.Equal("grown on the server", File.ReadAllText(local));
    }

    [Fact]
    public void AFileWhoseRemoteGrewAfterARefreshStoredItsNewSizeOpensWithAllItsBytes()
    {
        File.WriteAllText(System.IO.Path.Combine(remote, "grown.txt"), "twelve bytes");
        // The placeholder is made at 12 bytes, and the remote then grows to 24.
        var local = Placeholder("grown.txt", 12);
        var file = new Path("/grown.txt", java.util.EnumSet.of(AbstractPath.Type.file));
        File.WriteAllText(System.IO.Path.Combine(remote, "grown.txt"), "twenty-four bytes by now");
        // A re-index keeps the new attributes with a fresh timestamp before the placeholder itself is updated.
        fs.getCacheCallbacks().setattr(file, (PathAttributes)fs.getPool().@await(new AttributesWorker(null, file)), false);

        // The cache already holds 24 bytes while the placeholder still says 12, and all 24 must
        // arrive.
        fs.Api.Hydrate(local);

        Assert.Equal("twenty-four bytes by now", File.ReadAllText(local));
    }

    [Fact]
    public void PinningAPlaceholderDownloadsItAndFreeingItDropsTheLocalCopy()
    {
        File.WriteAllText(System.IO.Path.Combine(remote, "pinned.txt"), "kept locally");
        var local = Placeholder("pinned.txt", 12);
        var file = new Path("/pinned.txt", java.util.EnumSet.of(AbstractPath.Type.file));

        // Pin sets the state through the given action and waits for the given condition. Pinning
        // must hydrate the file and record sync metadata for it.
        Pin(local, PinState.Pinned, () => fs.Api.SetPinState(local, PinState.Pinned, SetPinFlags.None), () => fs.IsFullyHydrated(LocalFactory.get(local)));
        Assert.Equal("kept locally", File.ReadAllText(local));
        Assert.NotNull(fs.getMetadataService().read(file, MetadataStorage.Key.sync));

        // Unpinning must make the file partial again and drop its sync metadata.
        Pin(local, PinState.Unpinned, () => fs.Api.SetPinState(local, PinState.Unpinned, SetPinFlags.None), () =>
        {
            fs.Flush();
            PlaceholderState state = default;
            return CloudFiles.GetPlaceholderState(local, ref state) == null && state.HasFlag(PlaceholderState.Partial);
        });
        Assert.Null(fs.getMetadataService().read(file, MetadataStorage.Key.sync));
    }

    [Fact]
    public void AFileWaitingToUploadMakesTheSyncStatusActiveWithTheFileInProgressAndIdleOnceSent()
    {
        Directory.CreateDirectory(System.IO.Path.Combine(remote, "waiting.txt"));
        File.WriteAllText(System.IO.Path.Combine(root, "waiting.txt"), "sent later");
        FilesystemMountRegistry.Status status = null;
        // status is assigned inside the condition, so the snapshot that ended the wait is the one
        // checked below.
        Until(() => (status = FilesystemMountRegistry.get().getStatus()).sync == FilesystemMountRegistry.Status.Sync.active
                    && Items(status.inprogress).Contains("waiting.txt write local"));
        // While the upload is blocked the file stays queued, so the queue counts at least one
        // file.
        Assert.True(status.queue.files > 0);

        // With the blocking folder gone the upload goes through, the status turns idle and nothing
        // is left in progress.
        Directory.Delete(System.IO.Path.Combine(remote, "waiting.txt"));
        Until(() => (status = FilesystemMountRegistry.get().getStatus()).sync == FilesystemMountRegistry.Status.Sync.idle);
        Assert.Empty(Items(status.inprogress));
        Assert.Equal("sent later", File.ReadAllText(System.IO.Path.Combine(remote, "waiting.txt")));
    }

    [Fact]
    public void TheSyncHistoryListsUploadsDeletesAndDownloadsWithTheirOperationAndOriginAlsoAfterMountingAgain()
    {
        File.WriteAllText(System.IO.Path.Combine(root, "up.txt"), "sent");
        File.WriteAllText(System.IO.Path.Combine(root, "gone.txt"), "short lived");
        Until(() => File.Exists(System.IO.Path.Combine(remote, "gone.txt")));
        File.Delete(System.IO.Path.Combine(root, "gone.txt"));
        File.WriteAllText(System.IO.Path.Combine(remote, "down.txt"), "remote bytes");
        // Pinning this placeholder below makes a download, which history records as read remote.
        var down = Placeholder("down.txt");
        var expected = new[] { "up.txt write local", "gone.txt delete local", "down.txt read remote" };
        // The pin's wait ends only once all three operations are in the history.
        Pin(down, PinState.Pinned, () => fs.Api.SetPinState(down, PinState.Pinned, SetPinFlags.None), () => expected.All(History().Contains));

        // After mounting again, the three entries must still be listed, and Subset lets the
        // history hold more than them.
        Remount();

        Assert.Subset(History().ToHashSet(), expected.ToHashSet());
    }

    [Fact]
    public void TheQueueReportsRunningToTheTrayIconWhileItUploadsAndStoppedOnceDone()
    {
        // SyncController.UpdateTrayIcon animates the tray icon on running and stops it on any other state the queue reports.
        Until(() => status.Queue.LastOrDefault() == SyncQueue.Status.stopped);
        // The statuses heard so far come from earlier activity; heard counts them so the next wait
        // looks only at what the new upload causes.
        var heard = status.Queue.Length;

        File.WriteAllText(System.IO.Path.Combine(root, "tray.txt"), "animated");

        Until(() => status.Queue.Skip(heard).Contains(SyncQueue.Status.running));
        Until(() => File.Exists(System.IO.Path.Combine(remote, "tray.txt")) && File.ReadAllText(System.IO.Path.Combine(remote, "tray.txt")) == "animated");
        // Done means that both the last status the queue reported and its current status read
        // stopped.
        Until(() => status.Queue.Last() == SyncQueue.Status.stopped && fs.getQueue().getStatus() == SyncQueue.Status.stopped);
    }

    [Fact]
    public void FilesSavedThenDeletedOrRenamedBeforeTheirUploadRanLeaveNoErrorAndTheRenamedOneReachesTheRemote()
    {
        // Pausing keeps both uploads queued, so the delete and the rename below reach them before
        // they run.
        fs.getQueue().pause(SyncQueue.Status.paused);
        File.WriteAllText(System.IO.Path.Combine(root, "oops.txt"), "short lived");
        File.WriteAllText(System.IO.Path.Combine(root, "draft.txt"), "kept");
        Until(() => fs.getQueue().getStats().files == 2);
        File.Delete(System.IO.Path.Combine(root, "oops.txt"));
        File.Move(System.IO.Path.Combine(root, "draft.txt"), System.IO.Path.Combine(root, "final.txt"));
        // The delete and the rename add one queued entry each, taking the count from two to four.
        Until(() => fs.getQueue().getStats().files == 4);

        fs.getQueue().resume(Filesystem.Resume.user);

        Until(() => fs.getQueue().getStatus() == SyncQueue.Status.stopped && History().Contains("oops.txt delete local") && History().Contains("final.txt rename local"));
        Assert.Equal("kept", File.ReadAllText(System.IO.Path.Combine(remote, "final.txt")));
        // The renamed file reaches the remote with its content, under its final name only.
        Assert.False(File.Exists(System.IO.Path.Combine(remote, "draft.txt")));
        var history = (java.util.List)FilesystemMountRegistry.get().getStatus().history.get(bookmark);
        // No history item carries a failure, and none of the three paths keeps error metadata.
        Assert.All(Enumerable.Range(0, history.size()), i => Assert.Null(((FileHistory.Item)history.get(i)).failure));
        foreach (var name in new[] { "/oops.txt", "/draft.txt", "/final.txt" })
            Assert.Null(fs.getMetadataService().read(new Path(name, java.util.EnumSet.of(AbstractPath.Type.file)), MetadataStorage.Key.error));
    }

    private string[] History() => Items(FilesystemMountRegistry.get().getStatus().history);

    /// <summary>
    /// Reads the list kept under this test's bookmark and formats each item as its remote name,
    /// operation and origin, for example "up.txt write local".
    /// </summary>
    private string[] Items(java.util.Map items)
    {
        var list = (java.util.List)items.get(bookmark);
        return Enumerable.Range(0, list.size()).Select(i => (FileHistory.Item)list.get(i))
            .Select(item => $"{item.remote.getName()} {item.operation.name()} {item.origin.name()}").ToArray();
    }

    [Fact]
    public void AnUnpinnedFileIsDehydratedOnce()
    {
        File.WriteAllText(System.IO.Path.Combine(remote, "freed.txt"), "kept locally");
        var local = Placeholder("freed.txt", 12);
        // The file is pinned first, so there is a full local copy to free.
        Pin(local, PinState.Pinned, () => fs.Api.SetPinState(local, PinState.Pinned, SetPinFlags.None), () => fs.IsFullyHydrated(LocalFactory.get(local)));
        Pin(local, PinState.Unpinned, () => fs.Api.SetPinState(local, PinState.Unpinned, SetPinFlags.None), () =>
        {
            PlaceholderState state = default;
            return CloudFiles.GetPlaceholderState(local, ref state) == null && state.HasFlag(PlaceholderState.Partial);
        });

        // A dehydration rewrites the file, which the sync folder sees as a change: dehydrated once, it comes to rest.
        var changes = fs.Stats(WatcherChangeTypes.Changed);
        // quiet restarts whenever the change count moves, and the wait ends only after 3 seconds
        // with no new change, which a dehydration repeating on each change would never allow.
        var quiet = Stopwatch.StartNew();
        Until(() =>
        {
            if (fs.Stats(WatcherChangeTypes.Changed) != changes)
            {
                changes = fs.Stats(WatcherChangeTypes.Changed);
                quiet.Restart();
            }
            return quiet.Elapsed > TimeSpan.FromSeconds(3);
        });
    }
}
