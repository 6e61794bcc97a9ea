// The Explorer overlay icons of files on a filesystem.
namespace ch.renrinix.mountainduck.nativity
{
    public interface FileIconService
    {
    }
}
