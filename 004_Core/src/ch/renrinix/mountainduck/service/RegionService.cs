/*
 * Contract for choosing one region from a set, given a default.
 */
using ch.cyberduck.core.features;

namespace ch.renrinix.mountainduck.service
{
    public interface RegionService
    {
        Location.Name select(java.util.Set regions, Location.Name defaultRegion);
    }
}
