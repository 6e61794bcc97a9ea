/*
 * Contract for reporting the quota space of a local folder.
 */
using ch.cyberduck.core;
using ch.cyberduck.core.features;

namespace ch.renrinix.mountainduck.service
{
    public interface DiskUsageService
    {
        Quota.Space find(Local folder);
    }
}
