// Stand-in for the ch.cyberduck core library: the access logging of a container.
namespace ch.cyberduck.core.features
{
    public interface Logging
    {
        bool getLogging(Path container);

        void setLogging(Path container, bool enabled);
    }
}
