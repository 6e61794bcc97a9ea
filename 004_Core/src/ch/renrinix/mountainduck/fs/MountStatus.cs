// The mount state of a filesystem.
namespace ch.renrinix.mountainduck.fs
{
    public interface MountStatus
    {
        Filesystem.State getMountStatus();
    }
}
