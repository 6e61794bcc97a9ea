// Stand-in for the ch.cyberduck core library (licence verification).
using System;
using System.Globalization;
using ch.cyberduck.core.exception;

namespace ch.cyberduck.core.aquaticprime
{
    public class ExpiryLicenseVerifier : LicenseVerifier
    {
        private readonly License license;

        public ExpiryLicenseVerifier(License license)
        {
            this.license = license;
        }

        public bool verify(LicenseVerifierCallback callback)
        {
            var expiry = license.getValue("Expiry");
            if (expiry == null)
            {
                return true;
            }
            if (!DateTimeOffset.TryParse(expiry, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var date)
                || date <= DateTimeOffset.UtcNow)
            {
                callback.failure(new InvalidLicenseException("License expired", $"{license} expired on {expiry}"));
                return false;
            }
            return true;
        }
    }
}
