// Stand-in for the ch.cyberduck core library (the launcher class is named by a preference; else the shell opens the address).
using System;
using System.ComponentModel;
using System.Diagnostics;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core
{
    public static class BrowserLauncherFactory
    {
        public static BrowserLauncher get()
        {
            var name = PreferencesFactory.get().getProperty("factory.browserlauncher.class");
            var type = name == null ? null : Type.GetType(name);
            return type == null ? new ShellBrowserLauncher() : (BrowserLauncher)Activator.CreateInstance(type);
        }

        private sealed class ShellBrowserLauncher : BrowserLauncher
        {
            public bool open(string url)
            {
                try
                {
                    return Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }) != null;
                }
                catch (Win32Exception)
                {
                    return false;
                }
            }
        }
    }
}
