/*
 * Checks that pausing and resuming a CBFS drive's sync queue and indexer reach a listener attached
 * to the FileIconService registered in the locator. Each test gets its own temp remote folder, and
 * Dispose removes both that folder and the registration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ch.cyberduck.core;
using ch.cyberduck.core.folder;
using ch.cyberduck.core.transfer;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.indexer;
using ch.renrinix.mountainduck.nativity;
using ch.renrinix.mountainduck.sync.queue;
using Ch.Renrinix.Mountainduck.Fs.Cbfs;
using com.liferay.nativity.control.win;
using Splat;

namespace Tests.Join;

public class FileIconTests : IDisposable
{
    private readonly string remote = Directory.CreateTempSubdirectory("icons-remote").FullName;

    public void Dispose()
    {
        // Unregistered so later tests don't resolve this service and its recording listener.
        Locator.CurrentMutable.UnregisterCurrent(typeof(FileIconService));
        Directory.Delete(remote, true);
    }

    [Fact]
    public void PausingAndResumingADriveReachesTheListenersOfTheFileIconService()
    {
        var states = new Recorder();
        var icons = new FileIconService(new WindowsNativityControlImpl());
        icons.withListener(new MountRegistryBackgroundStatusListener(states));
        // The drive built next can reach the listener only through the service registered here.
        Locator.CurrentMutable.RegisterConstant(icons);
        var bookmark = new Host(new LocalFolderProtocol(), remote);
        var drive = new CBFSFilesystem(null, bookmark, new FilesystemSessionPool(bookmark), ConnectMode.online, new SyncFolderTest.NoIcons(), null, null);

        drive.getQueue().pause(SyncQueue.Status.paused);
        drive.getIndexer().pause(DirectoryIndexer.Status.paused);
        drive.getQueue().resume(Filesystem.Resume.user);
        drive.getIndexer().resume(Filesystem.Resume.user);

        // Statuses arrive in call order; resuming gives stopped for the queue and running for the
        // indexer.
        Assert.Equal(new object[] { SyncQueue.Status.paused, DirectoryIndexer.Status.paused, SyncQueue.Status.stopped, DirectoryIndexer.Status.running }, states.Seen);
    }

    /// <summary>
    /// Records every status and progress it is told about, in the order the calls come.
    /// </summary>
    private sealed class Recorder : BackgroundStatusListener
    {
        public readonly List<object> Seen = new List<object>();

        public void refresh(DirectoryIndexer.Status status) => Seen.Add(status);

        public void refresh(SyncQueue.Status status) => Seen.Add(status);

        public void refresh(TransferProgress progress) => Seen.Add(progress);
    }
}
