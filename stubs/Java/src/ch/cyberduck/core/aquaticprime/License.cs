// Stand-in for the ch.cyberduck core library (a registration key).
namespace ch.cyberduck.core.aquaticprime
{
    public interface License : LicenseVerifier
    {
        string getValue(string property);
    }
}
