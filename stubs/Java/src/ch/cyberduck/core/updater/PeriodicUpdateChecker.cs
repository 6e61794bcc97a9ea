// Stand-in for the ch.cyberduck core library (PeriodicUpdateChecker: an update checker that also checks on a schedule).
namespace ch.cyberduck.core.updater
{
    public interface PeriodicUpdateChecker : UpdateChecker
    {
        void register();

        void unregister();
    }
}
