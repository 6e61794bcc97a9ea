// Stand-in for the ch.cyberduck core library: the container of a file is its top-level folder below the root.
namespace ch.cyberduck.core
{
    public class DefaultPathContainerService : PathContainerService
    {
        public Path getContainer(Path file)
        {
            if (file.isRoot()) return file;
            var container = file;
            while (!container.getParent().isRoot())
            {
                container = container.getParent();
            }
            return container;
        }
    }
}
