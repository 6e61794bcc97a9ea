// The cached remote listings of a filesystem.
namespace ch.renrinix.mountainduck.fs
{
    public interface FilesystemCache
    {
    }
}
