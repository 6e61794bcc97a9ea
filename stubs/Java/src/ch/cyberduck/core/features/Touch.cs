// Stand-in for the ch.cyberduck core library (Touch: creates an empty remote file).
namespace ch.cyberduck.core.features
{
    public interface Touch
    {
        Path touch(Path file);
    }
}
