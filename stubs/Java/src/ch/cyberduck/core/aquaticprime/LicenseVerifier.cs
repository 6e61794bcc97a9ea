// Stand-in for the ch.cyberduck core library (licence verification).
namespace ch.cyberduck.core.aquaticprime
{
    public interface LicenseVerifier
    {
        bool verify(LicenseVerifierCallback callback);
    }
}
