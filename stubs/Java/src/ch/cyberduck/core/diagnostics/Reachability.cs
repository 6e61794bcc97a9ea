// Stand-in for the ch.cyberduck core library (Reachability: whether a bookmark's server can be reached).
namespace ch.cyberduck.core.diagnostics
{
    public interface Reachability
    {
        bool isReachable(Host bookmark);
    }
}
