// Stand-in for the ch.cyberduck core library: reads and writes the CDN distributions of a container.
namespace ch.cyberduck.core.cdn
{
    public interface DistributionConfiguration
    {
        java.util.List getMethods(Path container);

        Distribution read(Path container, Distribution.Method method, LoginCallback prompt);

        void write(Path container, Distribution distribution, LoginCallback prompt);

        T Feature<T>(Distribution.Method method);
    }
}
