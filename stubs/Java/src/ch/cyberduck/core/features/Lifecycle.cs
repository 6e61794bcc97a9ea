// Stand-in for the ch.cyberduck core library: the lifecycle rules of a container.
using ch.cyberduck.core.lifecycle;

namespace ch.cyberduck.core.features
{
    public interface Lifecycle
    {
        LifecycleConfiguration getConfiguration(Path container);

        void setConfiguration(Path container, LifecycleConfiguration configuration);
    }
}
