// Stand-in for the ch.cyberduck core library (AttributesFinder: the attributes of a remote file).
namespace ch.cyberduck.core.features
{
    public interface AttributesFinder
    {
        PathAttributes find(Path file);
    }
}
