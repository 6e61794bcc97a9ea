/*
 * Tests the Explorer context menu, the file icon callback and a failing share against the sync
 * folder of SyncFolderTest. Here root is the local sync folder and remote the folder the bookmark
 * points at. The bookmark gets a "web.url", so the URL items are offered. Most tests point a
 * factory class preference at Recorder, which keeps what a menu action hands to the pasteboard or
 * info service in static fields, and restore the preference in finally.
 */
using System;
using System.IO;
using System.Linq;
using CfWrapper;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.fs.badge;
using ch.renrinix.mountainduck.nativity;
using ch.renrinix.mountainduck.service;
using ch.cyberduck.core.worker;
using Ch.Cyberduck.Core.Refresh.Model;
using Tests.ViewModels;
using com.liferay.nativity.control.win;
using com.liferay.nativity.modules.contextmenu.model;
using Path = ch.cyberduck.core.Path;

namespace Tests.Join;

public class ContextMenuTests : SyncFolderTest
{
    /// <summary>
    /// With "web.url" set, "Copy URL" and "Open in Web Browser" join the folder's menu.
    /// </summary>
    public ContextMenuTests() : base(bookmark => bookmark.setProperty("web.url", "https://files.example.test/"))
    {
    }

    [Fact]
    public void AFolderOnAMountOffersInfoSharesUrlsAndVaultAndCopyUrlReachesThePasteboardServiceOfItsFactory()
    {
        var preferences = PreferencesFactory.get();
        var pasteboard = preferences.getProperty("factory.pasteboardservice.class");
        // The factory builds the pasteboard service from this name, so the copied text is read
        // from Recorder's static field and not from an instance.
        preferences.setProperty("factory.pasteboardservice.class", typeof(Recorder).AssemblyQualifiedName);
        try
        {
            var folder = Directory.CreateDirectory(System.IO.Path.Combine(root, "docs")).FullName;
            var menu = new ContextMenuService(new WindowsNativityControlImpl(), null);
            var items = menu.getContextMenuItems(new[] { folder }).Cast<ContextMenuItem>().ToList();
            // These six items, in this order, for a single folder on the mount; items[3] below is
            // therefore Copy URL.
            Assert.Equal(new[] { "Info", "Share", "Request Files", "Copy URL", "Open in Web Browser", "Create Vault" }, items.Select(i => i.getTitle()));

            items[3].getContextMenuAction().onSelection(new[] { folder });
            Assert.Equal($"folder://{remote}/docs", Recorder.Copied);

            // A path outside the sync folder, here the remote folder itself, gets no items at all.
            Assert.Equal(0, menu.getContextMenuItems(new[] { remote }).size());
        }
        finally
        {
            preferences.setProperty("factory.pasteboardservice.class", pasteboard);
        }
    }

    [Fact]
    public void TheInfoItemHandsTheInfoServiceTheSelectedFilesWithTheirSizesAndDates()
    {
        var preferences = PreferencesFactory.get();
        var info = preferences.getProperty("factory.infoservice.class");
        preferences.setProperty("factory.infoservice.class", typeof(Recorder).AssemblyQualifiedName);
        try
        {
            // Placeholders are made with sizes 12 and 3000, and the remote files are written with
            // the same byte counts.
            var files = new[] { Placeholder("a.txt", 12), Placeholder("b.bin", 3000) };
            File.WriteAllBytes(System.IO.Path.Combine(remote, "a.txt"), new byte[12]);
            File.WriteAllBytes(System.IO.Path.Combine(remote, "b.bin"), new byte[3000]);
            var items = new ContextMenuService(new WindowsNativityControlImpl(), null).getContextMenuItems(files).Cast<ContextMenuItem>().ToList();
            // Two files at once are offered only Info.
            Assert.Equal("Info", Assert.Single(items).getTitle());

            items[0].getContextMenuAction().onSelection(files);
            // Sizes arrive in selection order, and every file carries a modification date.
            Assert.Equal(new long[] { 12, 3000 }, Recorder.Selected.Select(f => f.attributes().getSize()));
            Assert.All(Recorder.Selected, f => Assert.True(f.attributes().getModificationDate() > 0));
        }
        finally
        {
            preferences.setProperty("factory.infoservice.class", info);
        }
    }

    [Fact]
    public void TheInfoItemOnAFileGoneFromTheServerStillHandsTheInfoServiceItsPath()
    {
        var preferences = PreferencesFactory.get();
        var info = preferences.getProperty("factory.infoservice.class");
        preferences.setProperty("factory.infoservice.class", typeof(Recorder).AssemblyQualifiedName);
        try
        {
            var file = Placeholder("gone.txt");
            // The file is removed from the remote after its placeholder was made, so the server no
            // longer has it.
            File.Delete(System.IO.Path.Combine(remote, "gone.txt"));
            new ContextMenuService(new WindowsNativityControlImpl(), null).getContextMenuItems(new[] { file }).Cast<ContextMenuItem>().First().getContextMenuAction().onSelection(new[] { file });
            // The info service still gets the path, as seen from the mount root.
            Assert.Equal("/gone.txt", Assert.Single(Recorder.Selected).getAbsolute());
        }
        finally
        {
            preferences.setProperty("factory.infoservice.class", info);
        }
    }

    // Share and Request Files on a non-DRACOON mount run their worker as ShareProviderServiceController does (that class names WPF
    // windows, so it does not load here); the user answers the alert with Cancel.
    [Fact]
    public void AShareThatCannotBeCreatedReachesTheAlert()
    {
        var preferences = PreferencesFactory.get();
        var alert = preferences.getProperty("factory.alertcallback.class");
        // The alert factory builds SdsShareTests.User, whose static Failure is cleared first and
        // read after the worker has run.
        preferences.setProperty("factory.alertcallback.class", typeof(SdsShareTests.User).AssemblyQualifiedName);
        SdsShareTests.User.Failure = null;
        try
        {
            var user = new SdsShareTests.User(null);
            var gone = new Path("/gone.txt", java.util.EnumSet.of(AbstractPath.Type.file));
            // A download share for a path the remote lacks; the result callback does nothing, so
            // the only outcome to check is the failure that reaches the alert.
            user.background(new NativeWorkerBackgroundAction<DescriptiveUrl>(user, fs.getPool(), new DownloadShareWorker(gone, null, user), url => { }));
            Assert.IsType<ch.cyberduck.core.exception.NotfoundException>(SdsShareTests.User.Failure);
        }
        finally
        {
            preferences.setProperty("factory.alertcallback.class", alert);
        }
    }

    [Fact]
    public void TheFileIconCallbackAnswersTheBadgeOfAFileOnAMountAndNoIconElsewhere()
    {
        var folder = Directory.CreateDirectory(System.IO.Path.Combine(root, "docs")).FullName;
        var icons = new FileIconService(new WindowsNativityControlImpl());
        // A new folder reads as not there until the change pipeline has taken it in.
        Until(() => icons.getIconForFile(folder) == FileStatusService.SyncState.synced.ordinal());
        // -1 is the answer for a path that is not on a mount, and the disabled badge service gives
        // -1 even for the mounted folder.
        Assert.Equal(-1, icons.getIconForFile(remote));
        Assert.Equal(-1, new DisabledFileBadgeService().getIconForFile(folder));
    }

    /// <summary>
    /// Implements both services for the factories above, which make their own instance, so the
    /// results go into static fields that later tests overwrite.
    /// </summary>
    private sealed class Recorder : PasteboardService, InfoService
    {
        public static string Copied;
        public static Path[] Selected;

        public void add(PasteboardService.Type type, string content) => Copied = content;

        /// <summary>
        /// The selection arrives as a Java list and is copied into a Path array in its order.
        /// </summary>
        public void open(Controller controller, Filesystem filesystem, java.util.List selected, InfoService.Reload callback) => Selected = selected.Cast<Path>().ToArray();
    }
}
