/*
 * Registers a license and undoes it with unregister, the same pair AbstractShutdownTimer declares.
 */
using ch.cyberduck.core.aquaticprime;

namespace ch.renrinix.mountainduck.registration
{
    public interface ITrialService
    {
        void register(License license);

        void unregister();
    }
}
