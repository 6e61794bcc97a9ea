// The recent transfers of a sync folder.
namespace ch.renrinix.mountainduck.sync.history
{
    public interface FileHistory
    {
    }
}
