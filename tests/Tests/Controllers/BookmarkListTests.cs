/*
 * Checks bookmarks stored as .duck files in a temporary folder, their sorted and grouped views,
 * and the delete command of HostViewModel. Bookmarks are saved by add, read back by load into a
 * second collection, shown through DerivedCyberduckCollection projections, and removed by lookup
 * and remove. The view model test swaps its services for DispatchProxy recorders, so the only
 * effect it measures is which calls reach the mount service.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using ch.cyberduck.core;
using ch.cyberduck.core.folder;
using ch.renrinix.mountainduck.windows.Interop;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using ch.renrinix.mountainduck.windows.ViewModels;

namespace Tests.Controllers;

public class BookmarkListTests
{
    private readonly string folder = Directory.CreateTempSubdirectory("bookmarks").FullName;

    public BookmarkListTests()
    {
        // The folder protocol is registered so that forName("folder") below finds it.
        ProtocolFactory.get().register(new LocalFolderProtocol());
    }

    private static Host Bookmark(string nickname, string hostname, params string[] labels)
    {
        var host = new Host(ProtocolFactory.get().forName("folder"), hostname);
        host.setNickname(nickname);
        foreach (var label in labels)
        {
            host.getLabels().add(label);
        }
        return host;
    }

    [Fact]
    public void AddedBookmarksAreSavedLoadedSortedAndGroupedByLabel()
    {
        var bookmarks = new BookmarkCollection(LocalFactory.get(folder), "duck");
        bookmarks.add(Bookmark("Photos", "/srv/c"));
        bookmarks.add(Bookmark("Archive", "/srv/b", "work"));
        bookmarks.add(Bookmark("Music", "/srv/a"));
        // Each add writes one file with the collection's extension.
        Assert.Equal(3, Directory.GetFiles(folder, "*.duck").Length);

        var loaded = new BookmarkCollection(LocalFactory.get(folder), "duck");
        loaded.load();
        // The menu lists the bookmarks through a sorted projection, as BookmarkController does.
        var byNickname = new DerivedCyberduckCollection<Host, string>(loaded.Cast<Host>(), h => h.getNickname(), h => h.getNickname());
        // Sorted by nickname, the order is Archive, Music, Photos.
        Assert.Equal(new[] { "Archive", "Music", "Photos" }, byNickname.ToArray());
        var byHostname = new DerivedCyberduckCollection<Host, string>(loaded.Cast<Host>(), h => h.getNickname(), h => h.getHostname());
        // The first selector gives the value shown and the second gives the sort key: hostnames
        // /srv/a, /srv/b and /srv/c put Music, Archive and Photos in that order.
        Assert.Equal(new[] { "Music", "Archive", "Photos" }, byHostname.ToArray());

        var groups = JavaMap<string, java.util.List>.Select(loaded.groups(HostGroups.LABELS, HostFilter.NONE, BookmarkSortingComparators.getComparator()))
            .ToDictionary(e => e.Key, e => JavaList<Host>.Select(e.Value).Select(h => h.getNickname()).ToArray());
        Assert.Equal(new[] { "Archive" }, groups["work"]);
        // The two bookmarks without labels fall into the group whose key is the empty string.
        Assert.Equal(2, groups[string.Empty].Length);

        var archive = loaded.lookup(loaded.Cast<Host>().Single(h => h.getNickname() == "Archive").getUuid());
        loaded.remove(archive);
        // Removing the bookmark deletes its file, taking the count from 3 to 2, and lookup by its
        // uuid then gives null.
        Assert.Equal(2, Directory.GetFiles(folder, "*.duck").Length);
        Assert.Null(loaded.lookup(archive.getUuid()));
    }

    // A projection whose source is replaced follows the new source's changes and no longer the old one's.
    [Fact]
    public void DerivedCollectionFollowsAReplacedSource()
    {
        var first = new ObservableCollection<string> { "a" };
        var second = new ObservableCollection<string>();
        var derived = new DerivedCyberduckCollection<string, string>(first, s => s.ToUpper());
        derived.Source = second;
        var changes = 0;
        // Counting starts after the swap, so only changes made later are counted.
        derived.CollectionChanged += (_, _) => changes++;

        first.Add("b");
        Assert.Equal(0, changes);
        second.Add("c");
        Assert.Equal(1, changes);
        // The projection now holds only the new source's items, and "a" from the first source is
        // gone.
        Assert.Equal(new[] { "C" }, derived.ToArray());
    }

    /// <summary>
    /// Records the name of each method called and answers Confirmed for methods returning bool,
    /// null otherwise. Each proxy gets its own instance.
    /// </summary>
    public class Calls : DispatchProxy
    {
        public readonly List<string> Names = new List<string>();
        public bool Confirmed;
        protected override object Invoke(MethodInfo method, object[] args)
        {
            Names.Add(method.Name);
            return method.ReturnType == typeof(bool) ? Confirmed : null;
        }
    }

    // The view model is made without its constructor, which resolves its services through the WPF App.
    [Fact]
    public void DeletingABookmarkDisconnectsItsMountOnlyWhenTheDeletionIsConfirmed()
    {
        var bookmarks = DispatchProxy.Create<IBookmarkService, Calls>();
        var mounts = DispatchProxy.Create<IMountService, Calls>();
        var model = (HostViewModel)RuntimeHelpers.GetUninitializedObject(typeof(HostViewModel));
        typeof(HostViewModel).GetField("bookmarks", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(model, bookmarks);
        typeof(HostViewModel).GetField("mounts", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(model, mounts);

        model.Delete.Execute(null);
        // With Confirmed false, the bool answer refuses the deletion and the mount service gets no
        // call.
        Assert.Empty(((Calls)(object)mounts).Names);

        ((Calls)(object)bookmarks).Confirmed = true;
        model.Delete.Execute(null);
        // Once the deletion is confirmed, Disconnect is the only call the mount service received
        // across both runs.
        Assert.Equal(new[] { "Disconnect" }, ((Calls)(object)mounts).Names);
    }
}
