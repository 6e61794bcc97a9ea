// Stand-in for the core library's updater: the periodic update checker on WinSparkle, fed from the update.feed preferences.
using System;
using System.IO;
using Controller = ch.cyberduck.core.Controller;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.updater;

namespace Ch.Cyberduck.Core.Sparkle
{
    public class WinSparklePeriodicUpdateChecker : PeriodicUpdateChecker
    {
        public WinSparklePeriodicUpdateChecker(Controller controller)
        {
            var preferences = PreferencesFactory.get();
            WinSparkle.win_sparkle_set_appcast_url(preferences.getProperty("update.feed." + preferences.getProperty("update.feed")));
            WinSparkle.win_sparkle_init();
        }

        public static void SetCanShutdownCallback(WinSparkle.win_sparkle_can_shutdown_callback_t callback) =>
            WinSparkle.win_sparkle_set_can_shutdown_callback(callback);

        public static void SetShutdownRequestCallback(WinSparkle.win_sparkle_shutdown_request_callback_t callback) =>
            WinSparkle.win_sparkle_set_shutdown_request_callback(callback);

        public void check(bool background)
        {
            if (background) {
                WinSparkle.win_sparkle_check_update_without_ui();
            } else {
                WinSparkle.win_sparkle_check_update_with_ui();
            }
        }

        public bool hasUpdatePrivileges()
        {
            try {
                using (File.Create(Path.Combine(AppContext.BaseDirectory, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose)) {
                    return true;
                }
            } catch (Exception e) when (e is UnauthorizedAccessException || e is IOException) {
                return false;
            }
        }

        public void register() => WinSparkle.win_sparkle_set_automatic_check_for_updates(1);

        public void unregister()
        {
            WinSparkle.win_sparkle_set_automatic_check_for_updates(0);
            WinSparkle.win_sparkle_cleanup();
        }
    }
}
