// Stand-in for the ch.cyberduck core library (licence verification).
namespace ch.cyberduck.core.aquaticprime
{
    public class LicenseVerifierChain : LicenseVerifier
    {
        private readonly LicenseVerifier[] verifiers;

        public LicenseVerifierChain(params LicenseVerifier[] verifiers)
        {
            this.verifiers = verifiers;
        }

        public bool verify(LicenseVerifierCallback callback)
        {
            foreach (var verifier in verifiers)
            {
                if (!verifier.verify(callback))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
