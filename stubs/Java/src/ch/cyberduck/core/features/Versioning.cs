// Stand-in for the ch.cyberduck core library: the versioning of a container.
namespace ch.cyberduck.core.features
{
    public interface Versioning
    {
        bool getVersioning(Path container);

        void setVersioning(Path container, bool enabled);
    }
}
