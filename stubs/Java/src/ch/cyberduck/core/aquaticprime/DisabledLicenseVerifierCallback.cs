// Stand-in for the ch.cyberduck core library (licence verification).
using ch.cyberduck.core.exception;

namespace ch.cyberduck.core.aquaticprime
{
    public class DisabledLicenseVerifierCallback : LicenseVerifierCallback
    {
        public void failure(InvalidLicenseException failure)
        {
        }
    }
}
