using System.IO;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.preferences;

namespace Tests;

// The program's mount and sync defaults on the shared preferences, with the sync root in a temporary folder, short delays, and the test host blacklisted from hydration.
public static class SyncPreferences
{
    public static void Apply()
    {
        var preferences = PreferencesFactory.get();
        var defaults = FilesystemDefaults.get();
        foreach (string key in defaults.keySet())
        {
            preferences.setDefault(key, (string)defaults.get(key));
        }
        if (preferences.getProperty("fs.sync.root.directory") == preferences.getDefault("fs.sync.root.directory"))
        {
            preferences.setProperty("fs.sync.root.directory", Directory.CreateTempSubdirectory("sync-group").FullName);
        }
        foreach (var key in new[] { "cfapi.cache.expiry.ms", "cfapi.cache.retry.ms", "cfapi.setstate.expiry.ms", "cfapi.setstate.retry.ms", "cfapi.updateplaceholder.expiry.ms", "cfapi.updateplaceholder.retry.ms", "fs.sync.queue.retry.ms", "fs.monitor.delay.ms" })
        {
            preferences.setProperty(key, 50);
        }
        preferences.setProperty("fs.sync.queue.retry.count", 100);
        preferences.setProperty("fs.apps.blacklist.enable", true);
        preferences.setProperty("fs.apps.blacklist.regexp", "^(testhost|dotnet)(\\.exe)?$");
    }
}
