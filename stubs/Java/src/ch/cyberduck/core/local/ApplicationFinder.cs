// Stand-in for the ch.cyberduck core library (ApplicationFinder: describes the program behind an identifier).
namespace ch.cyberduck.core.local
{
    public interface ApplicationFinder
    {
        Application getDescription(string application);
    }
}
