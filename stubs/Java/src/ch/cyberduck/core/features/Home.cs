// Stand-in for the ch.cyberduck core library (Home: finds the home folder of a connection).
namespace ch.cyberduck.core.features
{
    public interface Home
    {
        Path find();
    }
}
