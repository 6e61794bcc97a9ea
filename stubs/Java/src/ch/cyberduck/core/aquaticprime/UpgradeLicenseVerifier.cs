// Stand-in for the ch.cyberduck core library (licence verification): no key here entitles to this version.
using ch.cyberduck.core.exception;

namespace ch.cyberduck.core.aquaticprime
{
    public class UpgradeLicenseVerifier : LicenseVerifier
    {
        private readonly License license;

        public UpgradeLicenseVerifier(License license)
        {
            this.license = license;
        }

        public bool verify(LicenseVerifierCallback callback)
        {
            callback.failure(new InvalidLicenseException("Upgrade required", $"{license} is not valid for this version"));
            return false;
        }
    }
}
