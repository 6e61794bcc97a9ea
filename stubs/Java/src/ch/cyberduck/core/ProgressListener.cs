// Stand-in for the ch.cyberduck core library (ProgressListener: receives progress messages).
namespace ch.cyberduck.core
{
    public interface ProgressListener
    {
        void message(string message);
    }
}
