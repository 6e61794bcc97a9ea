/*
 * Reports whether tray icons should use the light or dark theme and raises PlatformColorChanged
 * when the system theme setting changes. The setting is read from the registry at construction and
 * again on each user preference change, which is subscribed to only on Windows 10 build 17763 or
 * later; Dispose unsubscribes.
 */
using Microsoft.Win32;
using System;

namespace ch.renrinix.mountainduck.windows.Services {
    public class PlatformColorProvider : IDisposable {
        public event EventHandler PlatformColorChanged;
        public string BaseTrayPath => PlatformColor ?? "";
        public string PlatformColor {
            get {
                // Windows 7 only supports light theme
                if (Environment.OSVersion.Version.Major == 6) {
                    return "light";
                }
                if (lightThemeValue.HasValue) {
                    return lightThemeValue == 0 ? "dark" : "light";
                }
                return "dark";
            }
        }
        private bool disposedValue;
        private int? lightThemeValue;

        public PlatformColorProvider() {
            ReadSystemThemeValue();
            // Subscribe to system event only on Windows 10 1809+
            if (Environment.OSVersion.Version.Major == 10 &&
              Environment.OSVersion.Version.Build >= 17763) {
                SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
            }
        }

        ~PlatformColorProvider() {
            Dispose(disposing: false);
        }

        public void Dispose() {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            if (!disposedValue) {
                if (disposing) {
                    // Only an explicit Dispose clears subscribers; the finalizer path just
                    // detaches from SystemEvents.
                    PlatformColorChanged = null;
                }

                SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
                disposedValue = true;
            }
        }

        private void ReadSystemThemeValue() {
            // A missing value yields the default 0, and a missing key yields null, both ending as
            // dark.
            object val = Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Themes\\Personalize", "SystemUsesLightTheme", 0);
            if (val is int i) {
                lightThemeValue = i;
            } else {
                lightThemeValue = null;
            }
        }

        private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e) {
            int? previous = lightThemeValue;
            ReadSystemThemeValue();
            // Many preference changes leave the theme as it was; listeners hear only of an actual
            // change.
            if (!Equals(previous, lightThemeValue)) {
                // Update required
                PlatformColorChanged?.Invoke(this, new EventArgs());
            }
        }
    }
}
