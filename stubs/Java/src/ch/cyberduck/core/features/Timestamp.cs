// Stand-in for the ch.cyberduck core library (Timestamp: sets the modification date of a remote file).
namespace ch.cyberduck.core.features
{
    public interface Timestamp
    {
        void setTimestamp(Path file, long modified);
    }
}
