// Stand-in for the ch.cyberduck core library (HostPasswordStore: the saved login passwords of bookmarks).
namespace ch.cyberduck.core
{
    public interface HostPasswordStore
    {
        string findLoginPassword(Host bookmark);

        void save(Host bookmark);
    }
}
