// Stand-in for the ch.cyberduck core library (work a controller runs in the background).
namespace ch.cyberduck.core.threading
{
    public interface BackgroundAction
    {
        object call();
    }
}
