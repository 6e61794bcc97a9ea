// Folder change generations that are not kept.
namespace ch.renrinix.mountainduck.fs
{
    public class DisabledFilesystemDirectoryGenerations : FilesystemDirectoryGenerations
    {
    }
}
