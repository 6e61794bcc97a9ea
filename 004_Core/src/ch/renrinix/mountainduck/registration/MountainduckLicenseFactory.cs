/*
 * A license factory that adds nothing to the LicenseFactory it extends.
 */
using ch.cyberduck.core.aquaticprime;

namespace ch.renrinix.mountainduck.registration
{
    public class MountainduckLicenseFactory : LicenseFactory
    {
    }
}
