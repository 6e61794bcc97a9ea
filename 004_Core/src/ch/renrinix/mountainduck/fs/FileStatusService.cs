// The sync state of files.
namespace ch.renrinix.mountainduck.fs
{
    public interface FileStatusService
    {
        public class Status
        {
        }
    }
}
