// Stand-in for the ch.cyberduck core library (DisabledStreamListener: ignores the bytes sent).
namespace ch.cyberduck.core.io
{
    public class DisabledStreamListener : StreamListener
    {
        public void sent(long bytes)
        {
        }
    }
}
