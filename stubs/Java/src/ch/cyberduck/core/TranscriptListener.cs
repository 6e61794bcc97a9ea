// Stand-in for the ch.cyberduck core library (hears the protocol transcript).
namespace ch.cyberduck.core
{
    public interface TranscriptListener
    {
    }
}
