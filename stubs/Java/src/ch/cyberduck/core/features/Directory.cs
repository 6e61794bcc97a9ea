// Stand-in for the ch.cyberduck core library (Directory: creates a remote folder).
namespace ch.cyberduck.core.features
{
    public interface Directory
    {
        Path mkdir(Path folder);
    }
}
