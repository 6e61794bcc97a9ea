// Shows no overlay icons.
namespace ch.renrinix.mountainduck.fs.badge
{
    public class DisabledFileBadgeService : ch.renrinix.mountainduck.nativity.FileIconService
    {
    }
}
