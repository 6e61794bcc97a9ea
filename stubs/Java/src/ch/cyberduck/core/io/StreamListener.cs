// Stand-in for the ch.cyberduck core library (StreamListener: told of bytes sent).
namespace ch.cyberduck.core.io
{
    public interface StreamListener
    {
        void sent(long bytes);
    }
}
