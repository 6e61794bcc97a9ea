// Stand-in for the ch.cyberduck core library (starts an application when the user logs in).
namespace ch.cyberduck.core.local
{
    public interface ApplicationLoginRegistry
    {
        bool register(Application application);

        bool unregister(Application application);
    }
}
