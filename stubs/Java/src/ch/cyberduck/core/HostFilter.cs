// Stand-in for the ch.cyberduck core library (selects bookmarks).
namespace ch.cyberduck.core
{
    public interface HostFilter
    {
        static readonly HostFilter NONE = new AcceptAll();

        bool accept(Host host);

        private sealed class AcceptAll : HostFilter
        {
            public bool accept(Host host) => true;
        }
    }
}
