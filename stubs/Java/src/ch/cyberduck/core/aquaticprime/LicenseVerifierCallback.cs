// Stand-in for the ch.cyberduck core library (licence verification).
using ch.cyberduck.core.exception;

namespace ch.cyberduck.core.aquaticprime
{
    public interface LicenseVerifierCallback
    {
        void failure(InvalidLicenseException failure);
    }
}
