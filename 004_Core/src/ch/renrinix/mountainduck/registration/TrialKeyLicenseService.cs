using ch.cyberduck.core;
using ch.cyberduck.core.aquaticprime;
using ch.cyberduck.core.exception;

namespace ch.renrinix.mountainduck.registration
{
    /// <summary>
    /// Requests a trial key from the registration server. No server issues keys here, so every
    /// request ends in the failure callback.
    /// </summary>
    public class TrialKeyLicenseService
    {
        private readonly Controller controller;

        public TrialKeyLicenseService(Controller controller)
        {
            this.controller = controller;
        }

        public void install(Callback callback)
        {
            callback.failure(new InvalidLicenseException("Not a valid registration key", "No trial key was issued"));
        }

        public interface Callback
        {
            void failure(InvalidLicenseException e);

            void installed(License trial);
        }
    }
}
