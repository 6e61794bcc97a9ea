/*
 * Tests the bookmark editor's server field and the lookup of saved bookmarks by URL. The first
 * test registers a fake SFTP protocol and types URLs into ServerViewModel.Hostname. It then checks
 * which parts reach the bookmark and its credentials. The second writes a davs bookmark to a
 * temporary folder and reloads it into a fresh collection. It then checks which parsed URLs find
 * that bookmark.
 */
using ch.cyberduck.core;
using ch.cyberduck.core.dav;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.sftp.openssh;
using ch.renrinix.mountainduck.windows.Interop;
using ch.renrinix.mountainduck.windows.ViewModels.BookmarkViewModels;

namespace Tests.ViewModels
{
    public class QuickConnectTests
    {
        /// <summary>
        /// Built with SdsShareTests.Fake: the listed methods give SFTP values, any other method
        /// returning bool answers true, and everything else answers null.
        /// </summary>
        private static readonly Protocol Sftp = SdsShareTests.Fake.Of<Protocol>((m, a) => m.Name switch
        {
            "getIdentifier" => "sftp",
            "getType" => Protocol.Type.sftp,
            "getDefaultPort" => 22,
            "getDefaultHostname" => string.Empty,
            "getSchemes" => new[] { "sftp" },
            _ => m.ReturnType == typeof(bool) ? (object)true : null
        });

        [Fact]
        public void UrlTypedAsServerFillsTheNewBookmark()
        {
            // Registered so the protocol picked from the "sftp" scheme can be the same object,
            // which Assert.Same checks below.
            ProtocolFactory.get().register(Sftp);
            PreferencesFactory.get().setDefault("connection.login.anon.name", "anonymous");
            var bookmark = new BackedHostBridge(new Host(Sftp, "old.example", 22));
            var credentials = new CredentialsWrapper(bookmark.Credentials, PreferencesFactory.get(),
                new OpenSSHPrivateKeyConfigurator(LocalFactory.get(System.IO.Directory.CreateTempSubdirectory().FullName)), null);
            var server = new ServerViewModel(bookmark, credentials);

            // Every part of the URL is taken: protocol sftp, host files.example, port 2222, path
            // /home/alice and user alice. The field itself keeps only the host.
            server.Hostname = "sftp://alice@files.example:2222/home/alice";
            Assert.Same(Sftp, bookmark.Protocol);
            Assert.Equal("files.example", bookmark.Hostname);
            Assert.Equal(2222, bookmark.Port);
            Assert.Equal("/home/alice", bookmark.DefaultPath);
            Assert.Equal("alice", credentials.Username);
            Assert.Equal("files.example", server.Hostname);

            // An unknown scheme changes nothing; the host from the previous URL stays.
            server.Hostname = "nosuch://files.example";
            Assert.Equal("files.example", bookmark.Hostname);

            // A URL without a host still sets the protocol but leaves the hostname empty.
            server.Hostname = "sftp://:2222/";
            Assert.Same(Sftp, bookmark.Protocol);
            Assert.Equal(string.Empty, bookmark.Hostname);

            // A plain name changes only the host; the port 2222 from the first URL is kept.
            server.Hostname = "plain.example";
            Assert.Equal("plain.example", bookmark.Hostname);
            Assert.Equal(2222, bookmark.Port);
        }

        // App.QuickConnect parses the URL and mounts or reveals the bookmark that the saved list finds for it, adding one only when none is found;
        // a URL without a port names the protocol's default port.
        [Fact]
        public void QuickConnectFindsTheSavedBookmarkOfTheUrl()
        {
            ProtocolFactory.get().register(new DAVSSLProtocol());
            var folder = LocalFactory.get(System.IO.Directory.CreateTempSubdirectory("bookmarks").FullName);
            var saved = new Host(ProtocolFactory.get().forName("davs"), "files.example", 443);
            saved.getCredentials().setUsername("alice");
            new BookmarkCollection(folder, "duck").add(saved);
            // A second collection is loaded from the same folder, so the lookup works on what was
            // written to disk, not on the in-memory object.
            var loaded = new BookmarkCollection(folder, "duck");
            loaded.load();
            var bookmarks = new CyberduckCollection<AbstractHostCollection, Host>(loaded);

            // The https URL with user alice finds the saved bookmark although its path differs.
            // The same host with user bob finds nothing, so the user name takes part in the match.
            var found = bookmarks.Source.find(HostParser.parse("https://alice@files.example/dav/reports"));
            Assert.True(found.isPresent());
            // The loaded Host is a different object from saved, so identity is compared by UUID.
            Assert.Equal(saved.getUuid(), ((Host)found.get()).getUuid());
            Assert.False(bookmarks.Source.find(HostParser.parse("https://bob@files.example/dav")).isPresent());
        }
    }
}
