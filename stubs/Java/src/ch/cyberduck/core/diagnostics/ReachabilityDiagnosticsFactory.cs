// Stand-in for the ch.cyberduck core library (opens the system network troubleshooter).
using System.ComponentModel;
using System.Diagnostics;

namespace ch.cyberduck.core.diagnostics
{
    public static class ReachabilityDiagnosticsFactory
    {
        public static Diagnostics get() => new Diagnostics();

        public sealed class Diagnostics
        {
            public void diagnose(Host bookmark)
            {
                try
                {
                    Process.Start(new ProcessStartInfo("msdt.exe", "-id NetworkDiagnosticsWeb") { UseShellExecute = true });
                }
                catch (Win32Exception)
                {
                }
            }
        }
    }
}
