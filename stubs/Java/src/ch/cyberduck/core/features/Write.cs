// Stand-in for the ch.cyberduck core library (Write: writes a remote file).
namespace ch.cyberduck.core.features
{
    public interface Write
    {
        System.IO.Stream write(Path file);
    }
}
