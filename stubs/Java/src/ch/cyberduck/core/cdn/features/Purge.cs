// Stand-in for the ch.cyberduck core library: invalidates files in the caches of a CDN.
namespace ch.cyberduck.core.cdn.features
{
    public interface Purge
    {
        void invalidate(Path container, Distribution.Method method, java.util.List files, LoginCallback prompt);
    }
}
