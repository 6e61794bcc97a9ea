// Stand-in for the ch.cyberduck core library (opens a web address).
namespace ch.cyberduck.core
{
    public interface BrowserLauncher
    {
        bool open(string url);
    }
}
