// Stand-in for the ch.cyberduck core library: marks a CDN that serves an index document for folders.
namespace ch.cyberduck.core.cdn.features
{
    public interface Index
    {
    }
}
