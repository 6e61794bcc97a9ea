/*
 * Drives the CBFS driver storage of a CBFSFilesystem with raised driver events, as Windows would
 * on the drive, and checks each result against a temporary local folder that the bookmark uses as
 * the remote through LocalFolderProtocol. The constructor mounts before every test and stops at
 * the drive letter, which leaves the storage active with its handlers; Dispose unmounts and
 * deletes the folder. Handles pass between events through the FileContext or EnumerationContext
 * that a first event returns, so tests raise open or create, then read or write, then close, in
 * that order. Changes in the other direction are checked through the notifications the storage
 * records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using callback.CBFSConnect;
using ch.cyberduck.core;
using ch.cyberduck.core.folder;
using ch.cyberduck.core.local;
using ch.renrinix.mountainduck.fs;
using Ch.Renrinix.Mountainduck.Core.Fs;
using Ch.Renrinix.Mountainduck.Core.Services.Interfaces;
using Ch.Renrinix.Mountainduck.Fs.Cbfs;
using Splat;
using Path = ch.cyberduck.core.Path;

namespace Tests.Cbfs;

public class CbfsMountTests : IDisposable
{
    /// <summary>
    /// Win32 error codes that the handlers put in ResultCode, where the tests below expect zero on
    /// success.
    /// </summary>
    private const int ERROR_FILE_NOT_FOUND = 2;
    private const int ERROR_DISK_FULL = 112;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own empty remote folder.
    /// </summary>
    private readonly string remote = Directory.CreateTempSubdirectory("cbfs-remote").FullName;
    private readonly CBFSFilesystem fs;

    public CbfsMountTests()
    {
        Locator.CurrentMutable.RegisterConstant<ICbfsSupport>(new CbfsSupport());
        var bookmark = new Host(new LocalFolderProtocol(), remote);
        fs = new CBFSFilesystem(null, bookmark, new FilesystemSessionPool(bookmark), ConnectMode.online,
            new NoIcons(), new Drives(), null);
        // Drive letters are probed through KERNEL32, which is not here: the mount stops there, after
        // the driver storage is up with the handlers registered.
        var failure = Record.Exception(() => fs.mount(new Path("/", java.util.EnumSet.of(AbstractPath.Type.directory))));
        Assert.IsType<DllNotFoundException>(failure);
        // Active shows that the driver storage came up before the failure, and every test below
        // needs that to raise events.
        Assert.True(fs.FS.Active);
    }

    public void Dispose()
    {
        // Unmount comes before the recursive delete, so no mount is left on the folder when it is
        // removed.
        fs.unmount();
        Directory.Delete(remote, true);
    }

    [Fact]
    public void FilesCreatedWrittenListedReadRenamedAndDeletedOnTheDriveActOnTheRemote()
    {
        // Creating with these attributes and then closing with the returned FileContext must leave
        // a folder, not a file, on the remote.
        var folder = fs.FS.Raise(new CBFSCreateFileEventArgs { FileName = @"\docs", Attributes = 16 });
        fs.FS.Raise(new CBFSCloseFileEventArgs { FileName = @"\docs", FileContext = folder.FileContext });
        Assert.True(Directory.Exists(System.IO.Path.Combine(remote, "docs")));

        var created = fs.FS.Raise(new CBFSCreateFileEventArgs { FileName = @"\docs\a.txt", DesiredAccess = 3 });
        Assert.Equal(0, created.ResultCode);
        var written = Write(@"\docs\a.txt", created.FileContext, "hello drive", 0);
        // 11 is the ASCII length of "hello drive", at one byte per character.
        Assert.Equal(11, written.BytesWritten);
        fs.FS.Raise(new CBFSCloseFileEventArgs { FileName = @"\docs\a.txt", FileContext = created.FileContext });
        // Once the handle is closed, the file must no longer be held for writing in the
        // operations, and its bytes must be on the remote.
        Assert.False(fs.getOperations().contains(fs.FindFile(fs.getOperations().getWorkdir(), @"\docs\a.txt"), FilesystemCallbacks.Mode.write));
        Assert.Equal("hello drive", File.ReadAllText(System.IO.Path.Combine(remote, "docs", "a.txt")));

        // The first call has no EnumerationContext and returns the first match along with a
        // context. Passing that context back continues the listing, and with only one matching
        // file the second call finds nothing.
        var listed = fs.FS.Raise(new CBFSEnumerateDirectoryEventArgs { DirectoryName = @"\docs", Mask = "*.txt" });
        Assert.True(listed.FileFound);
        Assert.Equal("a.txt", listed.FileName);
        Assert.Equal(11, listed.Size);
        // A plain file is reported with the Normal attribute, and Size is the 11 bytes written
        // above.
        Assert.Equal((long)FileAttributes.Normal, listed.Attributes);
        var end = fs.FS.Raise(new CBFSEnumerateDirectoryEventArgs { DirectoryName = @"\docs", Mask = "*.txt", EnumerationContext = listed.EnumerationContext });
        Assert.False(end.FileFound);
        fs.FS.Raise(new CBFSCloseDirectoryEnumerationEventArgs { DirectoryName = @"\docs", EnumerationContext = listed.EnumerationContext });
        // A mask with no wildcard still matches whatever the case, so A.TXT finds a.txt.
        var exact = fs.FS.Raise(new CBFSEnumerateDirectoryEventArgs { DirectoryName = @"\docs", Mask = "A.TXT" });
        Assert.Equal("a.txt", exact.FileName);
        fs.FS.Raise(new CBFSCloseDirectoryEnumerationEventArgs { DirectoryName = @"\docs", EnumerationContext = exact.EnumerationContext });

        var opened = fs.FS.Raise(new CBFSOpenFileEventArgs { FileName = @"\docs\a.txt", DesiredAccess = 1 });
        Assert.Equal(0, opened.ResultCode);
        // The event carries a pointer to unmanaged memory, so the test allocates it and frees it
        // only after the handler has filled it.
        var buffer = Marshal.AllocHGlobal(64);
        try
        {
            // Reading up to 64 bytes from position 6 of the 11-byte file yields 11 - 6 = 5 bytes,
            // the word drive.
            var read = fs.FS.Raise(new CBFSReadFileEventArgs { FileName = @"\docs\a.txt", FileContext = opened.FileContext, Buffer = buffer, BytesToRead = 64, Position = 6 });
            Assert.Equal(5, read.BytesRead);
            var bytes = new byte[read.BytesRead];
            Marshal.Copy(buffer, bytes, 0, bytes.Length);
            Assert.Equal("drive", Encoding.ASCII.GetString(bytes));
        }
        finally
        {
            Marshal.FreeHGlobal(buffer);
        }
        fs.FS.Raise(new CBFSCloseFileEventArgs { FileName = @"\docs\a.txt", FileContext = opened.FileContext });

        // The rename acts on the remote, so only b.txt is left in docs.
        var renamed = fs.FS.Raise(new CBFSRenameOrMoveFileEventArgs { FileName = @"\docs\a.txt", NewFileName = @"\docs\b.txt" });
        Assert.Equal(0, renamed.ResultCode);
        Assert.Equal(new[] { "b.txt" }, Directory.GetFiles(System.IO.Path.Combine(remote, "docs")).Select(System.IO.Path.GetFileName));

        var deleted = fs.FS.Raise(new CBFSDeleteFileEventArgs { FileName = @"\docs\b.txt" });
        Assert.Equal(0, deleted.ResultCode);
        Assert.Empty(Directory.GetFileSystemEntries(System.IO.Path.Combine(remote, "docs")));
    }

    [Fact]
    public void MissingFileIsReportedNotFound()
    {
        // A missing file gives ERROR_FILE_NOT_FOUND for open and for delete, while the info query
        // reports it through FileExists instead of a code.
        Assert.Equal(ERROR_FILE_NOT_FOUND, fs.FS.Raise(new CBFSOpenFileEventArgs { FileName = @"\missing.txt", DesiredAccess = 1 }).ResultCode);
        Assert.Equal(ERROR_FILE_NOT_FOUND, fs.FS.Raise(new CBFSDeleteFileEventArgs { FileName = @"\missing.txt" }).ResultCode);
        Assert.False(fs.FS.Raise(new CBFSGetFileInfoEventArgs { FileName = @"\missing.txt" }).FileExists);
    }

    [Fact]
    public void WriteRefusedForQuotaFailsLaterWritesOnTheSameHandle()
    {
        var full = System.IO.Path.Combine(remote, "full.bin");
        // /dev/full accepts an open but fails every write for lack of space, and the handler has
        // to turn that failure into ERROR_DISK_FULL.
        File.CreateSymbolicLink(full, "/dev/full");
        var opened = fs.FS.Raise(new CBFSOpenFileEventArgs { FileName = @"\full.bin", DesiredAccess = 2 });
        Assert.Equal(0, opened.ResultCode);

        Assert.Equal(ERROR_DISK_FULL, Write(@"\full.bin", opened.FileContext, "data", 0).ResultCode);

        // Room again on the remote, and the write session is gone: only the saved failure can still
        // refuse the next write on this handle.
        File.Delete(full);
        File.WriteAllText(full, string.Empty);
        var file = fs.FindFile(fs.getOperations().getWorkdir(), @"\full.bin");
        fs.getOperations().close(file, FilesystemCallbacks.Mode.write, Application.notfound);
        var again = Write(@"\full.bin", opened.FileContext, "data", 0);
        Assert.Equal(ERROR_DISK_FULL, again.ResultCode);
        // Length 0 shows that the second write never reached the new empty file: the handle kept
        // its saved failure instead of trying again.
        Assert.Equal(0, new FileInfo(full).Length);
    }

    [Fact]
    public void RemoteChangesReachTheDriverAsTheirActions()
    {
        // The reload service is given the driver storage directly, and each kind of change for the
        // same a.txt is sent in a call of its own.
        var reload = new CbfsReloadService(fs.FS);
        var folder = new Path("/docs", java.util.EnumSet.of(AbstractPath.Type.directory));
        foreach (var change in new[] { ch.renrinix.mountainduck.service.ReloadService.Change.created, ch.renrinix.mountainduck.service.ReloadService.Change.modified, ch.renrinix.mountainduck.service.ReloadService.Change.deleted })
        {
            // Explorer is told through shell32 after the driver, which is not here.
            Record.Exception(() => reload.reload(folder, LocalFactory.get(@"Z:\docs"), java.util.Collections.singletonMap(new Path(folder, "a.txt", java.util.EnumSet.of(AbstractPath.Type.file)), change)));
        }
        // There must be one notification per reload, in the order created, modified, deleted, each
        // with its own action code.
        Assert.Equal(new[] { 1, 6, 2 }, fs.FS.Notifications.Select(n => n.Action));
        Assert.All(fs.FS.Notifications, n => Assert.EndsWith("a.txt", n.FileName));
    }

    [Fact]
    public void AFileAddedOnTheRemoteReachesExplorerAfterRefreshAndTheDriverInAWatchedFolder()
    {
        SyncPreferences.Apply();
        var root = new Path("/", java.util.EnumSet.of(AbstractPath.Type.directory));
        // The mount stopped at the drive letter: the operations are opened on one as the mount goes on to do.
        fs.getOperations().open(root, LocalFactory.get(@"Z:\"));
        // The file is written straight into the remote before any watch is set on the root.
        File.WriteAllText(System.IO.Path.Combine(remote, "refreshed.txt"), "new");

        // F5: Explorer is asked to refresh the whole folder (through shell32, which is not here).
        var refresh = Record.Exception(() => new ch.renrinix.mountainduck.service.InvalidatingReloadService(fs).reload(root, LocalFactory.get(@"Z:\")));
        // A message that names shell32 shows the refresh got as far as that call.
        Assert.Contains("shell32", refresh?.Message);

        // Explorer then lists the folder again through the driver, and watches it while it shows it.
        fs.monitor(root, true);
        // The new listing goes to the remote and shows refreshed.txt as its first entry.
        var listed = fs.FS.Raise(new CBFSEnumerateDirectoryEventArgs { DirectoryName = @"\", Mask = "*" });
        Assert.Equal("refreshed.txt", listed.FileName);
        fs.FS.Raise(new CBFSCloseDirectoryEnumerationEventArgs { DirectoryName = @"\", EnumerationContext = listed.EnumerationContext });
        File.WriteAllText(System.IO.Path.Combine(remote, "watched.txt"), "new");

        // Notifications from the watch arrive apart from the test thread, so the test waits for
        // the first one.
        SyncFolderTest.Until(() => fs.FS.Notifications.Count > 0);
        // The first notification is for watched.txt, written after the watch began, and it carries
        // the action code that a created change gave in the reload test above.
        Assert.Equal(1, fs.FS.Notifications[0].Action);
        Assert.EndsWith("watched.txt", fs.FS.Notifications[0].FileName);
    }

    /// <summary>
    /// Copies the ASCII text into unmanaged memory, raises one write with it and frees the memory
    /// in finally, so the handler must copy the bytes during the call. The returned arguments carry
    /// BytesWritten or the failure code.
    /// </summary>
    private CBFSWriteFileEventArgs Write(string name, nint context, string text, long position)
    {
        var bytes = Encoding.ASCII.GetBytes(text);
        var buffer = Marshal.AllocHGlobal(bytes.Length);
        try
        {
            Marshal.Copy(bytes, 0, buffer, bytes.Length);
            return fs.FS.Raise(new CBFSWriteFileEventArgs { FileName = name, FileContext = context, Buffer = buffer, BytesToWrite = bytes.Length, Position = position });
        }
        finally
        {
            Marshal.FreeHGlobal(buffer);
        }
    }

    /// <summary>
    /// Gives no icon path for any protocol.
    /// </summary>
    private sealed class NoIcons : IMountIconService
    {
        public string IconPath(Protocol protocol) => null;
    }

    /// <summary>
    /// Leaves drive letters unchanged, whether asked to hide or to show them.
    /// </summary>
    private sealed class Drives : IDriveService
    {
        public void Filter(char letter, bool hide)
        {
        }
    }
}
