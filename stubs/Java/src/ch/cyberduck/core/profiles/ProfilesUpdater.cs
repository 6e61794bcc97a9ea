// Stand-in for the ch.cyberduck core library (keeps the connection profiles up to date).
namespace ch.cyberduck.core.profiles
{
    public interface ProfilesUpdater
    {
    }
}
