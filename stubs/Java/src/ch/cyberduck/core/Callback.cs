// Stand-in for the ch.cyberduck core library (a plain callback).
namespace ch.cyberduck.core
{
    public interface Callback
    {
        void done();
    }
}
