// Stand-in for the ch.cyberduck core library (updates the connection profiles now and then).
namespace ch.cyberduck.core.profiles
{
    public class PeriodicProfilesUpdater : ProfilesUpdater
    {
    }
}
