// The content of a virtual file served by a filesystem.
namespace ch.renrinix.mountainduck.fs.buffer
{
    public interface MarkerBuffer
    {
    }
}
