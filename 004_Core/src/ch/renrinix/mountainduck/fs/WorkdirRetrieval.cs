// Gives the remote folder a mount shows.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    public interface WorkdirRetrieval
    {
        Path getWorkdir();
    }
}
