using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using CfWrapper;
using Ch.Renrinix.Mountainduck.Cloudfiles;
using Ch.Renrinix.Mountainduck.Core.Fs;
using ch.cyberduck.core;
using ch.cyberduck.core.folder;
using ch.cyberduck.core.transfer;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.indexer;
using ch.renrinix.mountainduck.sync.queue;
using Path = ch.cyberduck.core.Path;

namespace Tests;

// A bookmark in sync-folder mode on the local-folder replacement of the remote, mounted and put in the mount registry as the program does.
// The sync root is registered with the Cloud Files stand-in as the shell would on Windows (StorageProviderSyncRootManager is WinRT and does
// not run here); placeholders are made through the stand-in because the product's own placeholder() passes a WinRT CryptographicBuffer as identity.
public abstract class SyncFolderTest : IDisposable
{
    protected readonly string remote = Directory.CreateTempSubdirectory("sync-remote").FullName;
    protected readonly Host bookmark;
    internal readonly Status status = new Status();
    protected CloudFilesFilesystem fs;
    protected readonly string root;

    protected SyncFolderTest(Action<Host> configure = null)
    {
        SyncPreferences.Apply();
        bookmark = new Host(new LocalFolderProtocol(), remote);
        configure?.Invoke(bookmark);
        root = CloudFilesDirectoryFinder.Instance.find(bookmark).getAbsolute();
        CloudFiles.RegisterSyncRoot(root);
        Mount();
    }

    private void Mount()
    {
        fs = new CloudFilesFilesystem(null, bookmark, new FilesystemSessionPool(bookmark), status, new NoIcons(), null, CloudFilesDirectoryFinder.Instance);
        Xunit.Assert.Equal(root, fs.mount(new Path("/", java.util.EnumSet.of(AbstractPath.Type.directory))).getAbsolute());
        FilesystemMountRegistry.get().add(fs);
    }

    // Unmounts the sync folder and mounts it again, as the tray menu's disconnect and connect do.
    protected void Remount()
    {
        FilesystemMountRegistry.get().remove(fs);
        fs.unmount();
        Mount();
    }

    public void Dispose()
    {
        FilesystemMountRegistry.get().remove(fs);
        fs.unmount();
        Directory.Delete(remote, true);
        Directory.Delete(root, true);
    }

    protected string Placeholder(string name, long size = 12)
    {
        var created = fs.Stats(WatcherChangeTypes.Created);
        using (var context = fs.Api.CreatePlaceholders(System.IO.Path.GetDirectoryName(System.IO.Path.Combine(root, name))))
        {
            var now = DateTimeOffset.Now;
            context.AddFile(new CreatePlaceholderInfo { FileName = System.IO.Path.GetFileName(name), Flags = PlaceholderCreateFlags.MarkInSync, CreationTime = now, ChangeTime = now, LastWriteTime = now, AccessTime = now },
                size, new byte[] { (byte)'-' }.AsBuffer());
            context.Execute();
        }
        fs.getOperations().touch(new Path("/" + name, java.util.EnumSet.of(AbstractPath.Type.file)));
        // The change pipeline sees the new placeholder as a create of a file it already knows.
        Until(() => fs.Stats(WatcherChangeTypes.Created) > created);
        return System.IO.Path.Combine(root, name);
    }

    // The program marks an item synced a moment after it changes, and that sets the item's pin state back to inherit: a pin given in that
    // moment is lost, so it is given again, as a user would, until the program has acted on it.
    protected static void Pin(string file, PinState state, Action pin, Func<bool> done)
    {
        pin();
        Until(() =>
        {
            if (done()) return true;
            if (CloudFiles.GetPlaceholderStandard(file, out var info) == null && info.PinState != state) pin();
            return false;
        });
    }

    internal static void Until(Func<bool> condition)
    {
        var watch = Stopwatch.StartNew();
        while (!condition())
        {
            Xunit.Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "Timed out waiting for the sync folder");
            Thread.Sleep(50);
        }
    }

    internal sealed class NoIcons : IMountIconService
    {
        public string IconPath(Protocol protocol) => null;
    }

    // Keeps the queue states it hears, as the sync menu's tray icon would follow them.
    internal sealed class Status : BackgroundStatusListener
    {
        private readonly System.Collections.Generic.List<SyncQueue.Status> queue = new();

        public SyncQueue.Status[] Queue
        {
            get
            {
                lock (queue) return queue.ToArray();
            }
        }

        public void refresh(DirectoryIndexer.Status status)
        {
        }

        public void refresh(SyncQueue.Status status)
        {
            lock (queue) queue.Add(status);
        }

        public void refresh(TransferProgress progress)
        {
        }
    }
}
