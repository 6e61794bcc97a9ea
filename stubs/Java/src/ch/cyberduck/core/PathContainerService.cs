// Stand-in for the ch.cyberduck core library: finds the top-level folder (bucket, room) that holds a file.
namespace ch.cyberduck.core
{
    public interface PathContainerService
    {
        Path getContainer(Path file);
    }
}
