// Stand-in for WinSparkle, the native updater: records its settings and checks; an update asking to install is raised in process with RequestInstall.
using System;

namespace Ch.Cyberduck.Core.Sparkle
{
    public static class WinSparkle
    {
        public delegate int win_sparkle_can_shutdown_callback_t();

        public delegate void win_sparkle_shutdown_request_callback_t();

        private static win_sparkle_can_shutdown_callback_t canShutdown;
        private static win_sparkle_shutdown_request_callback_t shutdownRequest;

        public static string AppcastUrl { get; private set; }

        public static bool Initialized { get; private set; }

        public static bool AutomaticChecks { get; private set; }

        public static DateTime? LastCheck { get; private set; }

        public static void win_sparkle_set_appcast_url(string url) => AppcastUrl = url;

        public static void win_sparkle_set_can_shutdown_callback(win_sparkle_can_shutdown_callback_t callback) => canShutdown = callback;

        public static void win_sparkle_set_shutdown_request_callback(win_sparkle_shutdown_request_callback_t callback) => shutdownRequest = callback;

        public static void win_sparkle_set_automatic_check_for_updates(int state) => AutomaticChecks = state != 0;

        public static void win_sparkle_init() => Initialized = true;

        public static void win_sparkle_cleanup() => Initialized = false;

        /// <summary>
        /// Both checks here only record the time, unlike real WinSparkle, which fetches the appcast
        /// and, in this call, shows its update window.
        /// </summary>
        public static void win_sparkle_check_update_with_ui() => LastCheck = DateTime.Now;

        public static void win_sparkle_check_update_without_ui() => LastCheck = DateTime.Now;

        public static bool RequestInstall()
        {
            if (canShutdown == null || canShutdown() == 0) {
                return false;
            }
            shutdownRequest?.Invoke();
            return true;
        }
    }
}
