// Stand-in for the core library's Windows local services: opens an address with the user's default browser.
using System.ComponentModel;
using System.Diagnostics;
using ch.cyberduck.core;

namespace Ch.Cyberduck.Core.Local
{
    public class DefaultBrowserLauncher : BrowserLauncher
    {
        public bool open(string url)
        {
            try {
                return Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }) != null;
            } catch (Win32Exception) {
                return false;
            }
        }
    }
}
