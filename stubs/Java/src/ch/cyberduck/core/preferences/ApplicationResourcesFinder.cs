// Stand-in for the ch.cyberduck core library (where the program's bundled resources lie).
namespace ch.cyberduck.core.preferences
{
    public interface ApplicationResourcesFinder
    {
        Local find();
    }
}
