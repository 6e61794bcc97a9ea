namespace ch.renrinix.mountainduck.preferences
{
    /// <summary>
    /// Defaults of the mount and sync settings, and of the branding, that the application
    /// preferences take over.
    /// </summary>
    public static class FilesystemDefaults
    {
        public static java.util.Map get() => map(
            "connection.protocol.default", "sftp",
            "fs.connect.mode", "online",
            "fs.sync.folder.name", "Sync",
            "fs.sync.history.size", "20",
            "fs.sync.indexer.enable", "true",
            "browser.serialize", "true",
            "browser.disconnect.confirm", "true",
            "menu.bookmark.add.enable", "true",
            "menu.bookmark.edit.enable", "true",
            "menu.help.enable", "true",
            "menu.history.enable", "true",
            "menu.quota.enable", "true",
            "menu.search.enable", "true",
            "menu.sort.enable", "true",
            "menu.sync.history.enable", "true",
            "menu.sync.queue.enable", "true",
            "menu.sync.update.delay.ms", "500",
            "update.check", "true");

        public static java.util.Map getBranding() => map(
            "website.buy", "https://vendor.example/buy",
            "website.upgrade", "https://vendor.example/upgrade",
            "website.crash", "https://vendor.example/crash",
            "oauth.handler.scheme", "x-vendor-action",
            "profiles.folder.name", "Profiles");

        private static java.util.Map map(params string[] pairs)
        {
            var values = new java.util.HashMap();
            for (var i = 0; i + 1 < pairs.Length; i += 2)
            {
                values.put(pairs[i], pairs[i + 1]);
            }
            return values;
        }
    }
}
