// Stand-in for the ch.cyberduck core library (TerminalService: opens a terminal session on a bookmark at a folder).
namespace ch.cyberduck.core
{
    public interface TerminalService
    {
        void open(Host host, Path workdir);
    }
}
