// Stand-in for the ch.cyberduck core library (Move: renames a remote file).
namespace ch.cyberduck.core.features
{
    public interface Move
    {
        Path move(Path file, Path renamed);
    }
}
