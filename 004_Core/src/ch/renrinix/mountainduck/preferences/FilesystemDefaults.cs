/*
 * Supplies default settings as two maps of string keys to string values. get covers mount, sync,
 * cache and menu settings, and getBranding covers branding keys. Both are built by map from
 * alternating key and value arguments. Numbers and booleans are stored as strings, so readers must
 * parse them. Keys ending in ".ms" are milliseconds.
 */
namespace ch.renrinix.mountainduck.preferences
{
    /// <summary>
    /// Defaults of the mount and sync settings, and of the branding, that the application
    /// preferences take over.
    /// </summary>
    public static class FilesystemDefaults
    {
        /// <summary>
        /// A new map is built on every call. The sync root is computed then from the user profile
        /// folder plus "Sync". Examples of values: 3600000 ms is one hour, 60000 ms one minute,
        /// 1048576 bytes 1 MiB, and 65536 bytes 64 KiB.
        /// </summary>
        public static java.util.Map get() => map(
            "connection.protocol.default", "sftp",
            "fs.connect.mode", "online",
            "fs.sync.folder.name", "Sync",
            "fs.sync.history.size", "20",
            "fs.sync.indexer.enable", "true",
            "fs.sync.root.directory", System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "Sync"),
            "fs.sync.attributes.cache.size", "1000",
            "fs.sync.cache.indexer.interval.ms", "3600000",
            "fs.sync.outofsync.indexer.pool.size", "1",
            "fs.sync.outofsync.indexer.pool.priority", "low",
            "fs.sync.queue.retry.count", "5",
            "fs.sync.queue.retry.ms", "5000",
            "fs.getattr.cache.expiry.ms", "60000",
            "fs.lock.delay.ms", "1000",
            "fs.monitor.delay.ms", "5000",
            "cfapi.transfer.buffersize", "1048576",
            "cfapi.filesystemwatcher.buffer", "65536",
            "cfapi.debouncewindow.ms", "500",
            "cfapi.cache.expiry.ms", "1000",
            "cfapi.cache.retry.ms", "1000",
            "cfapi.setstate.expiry.ms", "1000",
            "cfapi.setstate.retry.ms", "1000",
            "cfapi.updateplaceholder.expiry.ms", "1000",
            "cfapi.updateplaceholder.retry.ms", "1000",
            "browser.serialize", "true",
            "browser.disconnect.confirm", "true",
            "menu.bookmark.add.enable", "true",
            "menu.bookmark.edit.enable", "true",
            "menu.bookmark.weburl.enable", "true",
            "bookmark.protocol.configurable", "true",
            "bookmark.name.configurable", "true",
            "bookmark.labels.configurable", "true",
            "bookmark.volume.configurable", "true",
            "bookmark.mountoptions.configurable", "true",
            "bookmark.url.shown", "true",
            "bookmark.username.override", "true",
            "bookmark.password.override", "true",
            "nativity.contextmenu.cryptomator.unlock.enable", "true",
            "menu.help.enable", "true",
            "menu.history.enable", "true",
            "menu.quota.enable", "true",
            "menu.search.enable", "true",
            "menu.sort.enable", "true",
            "menu.sync.history.enable", "true",
            "menu.sync.queue.enable", "true",
            "menu.sync.update.delay.ms", "500",
            "update.check", "true");

        /// <summary>
        /// Same key and string value form as get, for the branding values.
        /// </summary>
        public static java.util.Map getBranding() => map(
            "website.buy", "https://vendor.example/buy",
            "website.help", "https://vendor.example/help",
            "website.upgrade", "https://vendor.example/upgrade",
            "website.crash", "https://vendor.example/crash",
            "oauth.handler.scheme", "x-vendor-action",
            "profiles.folder.name", "Profiles");

        /// <summary>
        /// Reads arguments in key, value pairs. If a key repeats, HashMap.put keeps the later
        /// value.
        /// </summary>
        private static java.util.Map map(params string[] pairs)
        {
            var values = new java.util.HashMap();
            // i + 1 < Length drops a trailing unpaired key: ("a", "1", "b") gives {a=1}.
            for (var i = 0; i + 1 < pairs.Length; i += 2)
            {
                values.put(pairs[i], pairs[i + 1]);
            }
            return values;
        }
    }
}
