// Stand-in for the ch.cyberduck core library (Attributes: the attributes of a file).
namespace ch.cyberduck.core
{
    public interface Attributes
    {
        long getSize();
    }
}
