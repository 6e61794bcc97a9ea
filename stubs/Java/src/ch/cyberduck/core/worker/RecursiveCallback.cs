// Stand-in for the ch.cyberduck core library: asks whether a change applies to the contents of a folder too.
namespace ch.cyberduck.core.worker
{
    public interface RecursiveCallback
    {
        bool recurse(Path directory, object value);
    }
}
