// Stand-in for the ch.cyberduck core library (Lock: server-side file locks).
namespace ch.cyberduck.core.features
{
    public interface Lock
    {
        string @lock(Path file);

        void unlock(Path file, string token);
    }
}
