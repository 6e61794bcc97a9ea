// Stand-in for the ch.cyberduck core library: a progress listener that drops the messages.
namespace ch.cyberduck.core
{
    public class DisabledProgressListener : ProgressListener
    {
        public void message(string message)
        {
        }
    }
}
