// Stand-in for the ch.cyberduck core library (ComparisonService: compares the attributes of a file as last seen with the current ones).
namespace ch.cyberduck.core.synchronization
{
    public interface ComparisonService
    {
        Comparison compare(AbstractPath.Type type, PathAttributes local, PathAttributes remote);
    }
}
