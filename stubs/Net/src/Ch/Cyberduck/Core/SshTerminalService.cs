// Stand-in for the core library's Windows terminal service: an ssh session in a new console, in the given folder.
using System.Diagnostics;
using ch.cyberduck.core;

namespace Ch.Cyberduck.Core
{
    public class SshTerminalService : TerminalService
    {
        public void open(Host host, Path workdir)
        {
            var user = host.getCredentials()?.getUsername();
            var target = string.IsNullOrEmpty(user) ? host.getHostname() : $"{user}@{host.getHostname()}";
            Process.Start(new ProcessStartInfo("ssh", $"-t -p {host.getPort()} {target} \"cd '{workdir.getAbsolute()}' && exec $SHELL -l\"") {
                UseShellExecute = true
            });
        }
    }
}
