// Stand-in for the ch.cyberduck core library (Read: reads a remote file).
namespace ch.cyberduck.core.features
{
    public interface Read
    {
        System.IO.Stream read(Path file);
    }
}
