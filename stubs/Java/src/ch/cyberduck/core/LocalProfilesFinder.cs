// Stand-in for the ch.cyberduck core library (finds connection profiles in the support folder).
namespace ch.cyberduck.core
{
    public class LocalProfilesFinder
    {
    }
}
