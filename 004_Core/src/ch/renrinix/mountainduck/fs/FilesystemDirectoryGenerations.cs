// The change generations of remote folders.
namespace ch.renrinix.mountainduck.fs
{
    public interface FilesystemDirectoryGenerations
    {
    }
}
