// Stand-in for the core library's Windows terminal service: the program in terminal.command.ssh (PuTTY) opens an ssh session as the bookmark's user on its server and port, in the given folder.
using System.Diagnostics;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;

namespace Ch.Cyberduck.Core
{
    public class SshTerminalService : TerminalService
    {
        public void open(Host host, Path workdir)
        {
            var user = host.getCredentials()?.getUsername();
            var target = string.IsNullOrEmpty(user) ? host.getHostname() : $"{user}@{host.getHostname()}";
            // PuTTY runs the remote command it reads from the -m file: a login shell in the folder.
            var command = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(command, $"cd '{workdir.getAbsolute()}' && exec $SHELL -l\n");
            var start = new ProcessStartInfo(PreferencesFactory.get().getProperty("terminal.command.ssh"));
            foreach (var argument in new[] { "-ssh", "-t", "-P", host.getPort().ToString(), target, "-m", command })
            {
                start.ArgumentList.Add(argument);
            }
            Process.Start(start);
        }
    }
}
