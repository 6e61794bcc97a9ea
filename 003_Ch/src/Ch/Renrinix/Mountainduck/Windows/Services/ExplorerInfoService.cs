/*
 * Opens a WPF info window for selected files of a mounted filesystem and parents it to a native
 * window handle supplied earlier through withWindow. Calls from other threads are marshalled to
 * the application dispatcher, and the controller's services come from the Splat locator.
 */
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.windows.Controller;
using ch.renrinix.mountainduck.windows.Extensions;
using ch.renrinix.mountainduck.windows.Views;
using java.lang;
using java.util;
using System;
using System.Windows;
using System.Windows.Interop;
using Ch.Cyberduck.Core.Refresh.Services;
using Splat;
using CharSequence = java.lang.CharSequence;

namespace ch.renrinix.mountainduck.windows.Services {
    public class ExplorerInfoService : InfoService, WindowAwareService {
        private IntPtr? windowParent;

        public void open(ch.cyberduck.core.Controller controller, Filesystem filesystem, List selected,
          InfoService.Reload callback) {
            // WPF windows must be created on the dispatcher thread; Invoke blocks the caller until
            // the re-entrant call finishes.
            if (!System.Threading.Thread.CurrentThread.Equals(Application.Current.Dispatcher.Thread)) {
                Application.Current.Dispatcher.Invoke(() => open(controller, filesystem, selected, callback));
                return;
            }

            InfoWindow window = new InfoWindow();
            InfoController infoController = new InfoController(
              controller, window, filesystem, selected, callback,
              Locator.Current.GetService<PathContainerService>(),
              Locator.Current.GetService<TaskDialogService>(),
              Locator.Current.GetService<WpfIconProvider>(),
              Locator.Current.GetService<Preferences>());
            // Until withWindow has received a handle, windowParent is null.
            window.ShowWithOwner(windowParent);
            window.DataContext = infoController;
        }

        void WindowAwareService.withWindow(object window) {
            // Handles arrive as Java boxed numbers, Integer for 32-bit and Long for 64-bit values;
            // any other type leaves the previous owner unchanged.
            if (window is Integer hwnd) {
                windowParent = new IntPtr(hwnd.intValue());
                return;
            }
            if (window is Long hwnd64) {
                windowParent = new IntPtr(hwnd64.longValue());
                return;
            }
        }
    }
}
