// Shows no overlay icons.
namespace ch.renrinix.mountainduck.fs.badge
{
    public class DisabledFileBadgeService : ch.renrinix.mountainduck.nativity.FileIconService
    {
        /// <summary>
        /// Returns -1, the same value the base class gives when no badge applies.
        /// </summary>
        public override int getIconForFile(string path) => -1;
    }
}
