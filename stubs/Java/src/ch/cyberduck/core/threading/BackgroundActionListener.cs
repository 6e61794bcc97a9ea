// Stand-in for the ch.cyberduck core library (hears of background work).
namespace ch.cyberduck.core.threading
{
    public interface BackgroundActionListener
    {
    }
}
