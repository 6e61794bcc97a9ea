/*
 * Tests how the mount controller connects a bookmark. The controller is built without its
 * constructor, its private fields are set by reflection, and its Controller is a DispatchProxy
 * that keeps the action handed to "background" instead of running it. The tests read the kept
 * FilesystemMountBackgroundAction and its private fs field to see which filesystem the bookmark's
 * "fs.connect.mode" picked, or run the action directly. The second test makes a mount fail on a
 * missing folder, and an alert callback then creates the folder and answers Try Again. The third
 * asks a drive filesystem built from an SFTP bookmark where its home is.
 */
using System;
using Splat;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ch.Renrinix.Mountainduck.Cloudfiles;
using Ch.Renrinix.Mountainduck.Fs.Cbfs;
using ch.cyberduck.core;
using ch.cyberduck.core.folder;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.windows.Controller;

namespace Tests.Controllers;

// The controller is made without its constructor because its App property reads the WPF Application; the mount action handed to the background is caught and run here.
public class MountControllerTests
{
    /// <summary>
    /// Every call on the proxied Controller lands here and returns null, so no work is scheduled. A
    /// "background" call only stores its action, and each new call overwrites the last one, which
    /// lets the tests see the action a Try Again produces.
    /// </summary>
    public class Background : DispatchProxy
    {
        public object Action;
        protected override object Invoke(MethodInfo method, object[] args)
        {
            if (method.Name == "background") Action = args[0];
            return null;
        }
    }

    [Fact]
    public void SyncFolderModeBuildsCloudFilesAndOnlineModeBuildsCbfs()
    {
        SyncPreferences.Apply();
        // Registered in the Splat locator before any connect, so an online mount that resolves
        // ICbfsSupport gets this instance.
        Splat.Locator.CurrentMutable.RegisterConstant<ICbfsSupport>(new CbfsSupport());
        // The proxy both implements Controller and derives from Background, which is why it is
        // cast back through object further down.
        var controller = DispatchProxy.Create<Controller, Background>();
        // GetUninitializedObject runs no constructor and no field initialiser, so only the fields
        // set by reflection below hold values.
        var mounts = (MountController)RuntimeHelpers.GetUninitializedObject(typeof(MountController));
        // The object was never constructed, so its finalizer is suppressed and can't run on
        // garbage collection against unset fields.
        GC.SuppressFinalize(mounts);
        // connect hands its mount action to this private controller field, and pointing it at the
        // proxy lets the test catch that action.
        typeof(MountController).GetField("controller", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(mounts, controller);
        // Connects a new local-folder bookmark in the given mode and returns the filesystem the
        // caught action would mount. Each call makes its own temp folder as the remote.
        Filesystem Connect(string mode)
        {
            var bookmark = new Host(new LocalFolderProtocol(), Directory.CreateTempSubdirectory("mount-remote").FullName);
            bookmark.setProperty("fs.connect.mode", mode);
            ((ConnectCallback)mounts).connect(bookmark, null);
            var action = (FilesystemMountBackgroundAction)((Background)(object)controller).Action;
            // fs is private, so the filesystem the action was built with is read by reflection.
            return (Filesystem)typeof(FilesystemMountBackgroundAction).GetField("fs", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(action);
        }

        Assert.IsType<CloudFilesFilesystem>(Connect("integrated"));
        Assert.IsType<CBFSFilesystem>(Connect("online"));
        // Action now holds the action of the last connect, the "online" one; running it gets as
        // far as a native library that doesn't load in this test host.
        var action = (FilesystemMountBackgroundAction)((Background)(object)controller).Action;
        Assert.Throws<DllNotFoundException>(() => action.call());
    }

    [Fact]
    public void AMountWhoseRemoteFolderIsMissingGoesToTheAlertAndTryAgainMountsItOnceTheFolderIsThere()
    {
        SyncPreferences.Apply();
        Splat.Locator.CurrentMutable.RegisterConstant<ICbfsSupport>(new CbfsSupport());
        var controller = DispatchProxy.Create<Controller, Background>();
        var user = new User();
        var mounts = (MountController)RuntimeHelpers.GetUninitializedObject(typeof(MountController));
        GC.SuppressFinalize(mounts);
        typeof(MountController).GetField("controller", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(mounts, controller);
        // The User below receives the mount failure, and the field behind the IconProvider
        // auto-property gets icons that copy nothing.
        typeof(MountController).GetField("alertCallback", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(mounts, user);
        typeof(MountController).GetField("<IconProvider>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(mounts, new Icons());
        // Online runs first, then integrated. Each pair holds a connect mode and the library name
        // the retried mount's DllNotFoundException must mention.
        foreach (var (mode, windowsOnly) in new[] { ("online", "KERNEL32"), ("integrated", "shell32") })
        {
            // The remote is a "remote" subfolder that isn't created yet, inside a new temp folder,
            // so the first mount finds it missing; the parent folder is deleted in finally.
            var remote = System.IO.Path.Combine(Directory.CreateTempSubdirectory("mount-gone").FullName, "remote");
            var bookmark = new Host(new LocalFolderProtocol(), remote);
            bookmark.setProperty("fs.connect.mode", mode);
            user.Folder = remote;
            ((ConnectCallback)mounts).connect(bookmark, new ch.renrinix.mountainduck.service.DisabledRevealService());
            var first = (FilesystemMountBackgroundAction)((Background)(object)controller).Action;

            // The failed mount returns null and reaches the alert once with a NotfoundException,
            // and the registry holds no mount for the bookmark.
            Assert.Null(first.call());
            Assert.IsType<ch.cyberduck.core.exception.NotfoundException>(Assert.Single(user.Failures));
            Assert.Null(FilesystemMountRegistry.get().get(bookmark));

            // Try Again was answered once the folder was there: the bookmark is mounted anew, past its session, up to
            // the first Windows call of the mount (the drive letter, or the sync folder's icon).
            var again = (FilesystemMountBackgroundAction)((Background)(object)controller).Action;
            // The alert answered true, so connect ran again and its new action took the place of
            // the first.
            Assert.NotSame(first, again);
            var fs = (Filesystem)typeof(FilesystemMountBackgroundAction).GetField("fs", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(again);
            try
            {
                Assert.Contains(windowsOnly, Assert.IsType<DllNotFoundException>(Record.Exception(() => again.call())).Message, StringComparison.OrdinalIgnoreCase);
                // Still one failure: the retry failed on the native call and was not sent to the
                // alert a second time.
                Assert.Single(user.Failures);
                // The drive's check applies only in online mode; the integrated filesystem passes
                // the assertion unchecked.
                Assert.True(fs is not CBFSFilesystem drive || drive.FS.Active);
            }
            finally
            {
                if (fs is CBFSFilesystem) fs.unmount();
                // Failures is shared by both modes, so it is cleared here and the next mode's
                // Assert.Single counts only that mode's failure.
                user.Failures.Clear();
                Directory.Delete(System.IO.Path.GetDirectoryName(remote)!, true);
            }
        }
    }

    // Open in Terminal from the tray on a mounted bookmark (MountController.ShowTerminal, whose preferences come through the WPF App, so it
    // does not run here) starts the terminal in the home that the bookmark's filesystem finds: the bookmark's default path.
    [Fact]
    public void AMountedBookmarkFindsItsHomeInItsDefaultPath()
    {
        var bookmark = new Host(new ch.cyberduck.core.sftp.SFTPProtocol(), Directory.CreateTempSubdirectory("terminal-remote").FullName);
        bookmark.setDefaultPath("/home/alice");
        // The filesystem is built directly with a new session pool and nulls, and it is never
        // mounted, only asked for its Home feature.
        var fs = new CBFSFilesystem(null, bookmark, new FilesystemSessionPool(bookmark), ConnectMode.online, new SyncFolderTest.NoIcons(), null, null);
        Assert.Equal("/home/alice", ((ch.cyberduck.core.features.Home)fs.getFeature(typeof(ch.cyberduck.core.features.Home))).find().getAbsolute());
    }

    /// <summary>
    /// Records each failure, creates Folder and answers true (Try Again). Folder must be set before
    /// connect, because the alert creates whatever path it holds at that moment.
    /// </summary>
    private sealed class User : AlertCallback
    {
        public readonly System.Collections.Generic.List<ch.cyberduck.core.exception.BackgroundException> Failures = new();
        public string Folder;

        public bool alert(Host host, ch.cyberduck.core.exception.BackgroundException failure, java.lang.StringBuilder log)
        {
            // The user creates the missing folder and answers Try Again.
            Failures.Add(failure);
            Directory.CreateDirectory(Folder);
            return true;
        }
    }

    /// <summary>
    /// Writes no icon bytes and gives an empty string for every icon property.
    /// </summary>
    private sealed class Icons : ch.renrinix.mountainduck.windows.Services.ICbfsIconService
    {
        public void CopyTo(Host bookmark, java.io.OutputStream output)
        {
        }

        public string CopyIconProperty(string property) => string.Empty;
    }
}
