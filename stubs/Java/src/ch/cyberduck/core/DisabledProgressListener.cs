// Stand-in for the ch.cyberduck core library (DisabledProgressListener: drops progress messages).
namespace ch.cyberduck.core
{
    public class DisabledProgressListener : ProgressListener
    {
        public void message(string message)
        {
        }
    }
}
