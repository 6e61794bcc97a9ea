// Stand-in for the ch.cyberduck core library (where the application keeps its settings and keys).
namespace ch.cyberduck.core.preferences
{
    public interface SupportDirectoryFinder
    {
        Local find();
    }
}
