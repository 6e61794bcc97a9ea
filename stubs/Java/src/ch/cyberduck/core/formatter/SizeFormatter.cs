// Stand-in for the ch.cyberduck core library: formats byte counts.
namespace ch.cyberduck.core.formatter
{
    public interface SizeFormatter
    {
        string format(long size);

        string format(long size, bool plain);
    }
}
