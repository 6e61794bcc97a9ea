// The Explorer overlay badges of files.
namespace ch.renrinix.mountainduck.fs.badge
{
    public interface FileOverlayIconService
    {
        public class Badge
        {
        }
    }
}
