// Stand-in for the ch.cyberduck core library (the cache of file icons).
namespace ch.cyberduck.core
{
    public class IconCache
    {
    }
}
