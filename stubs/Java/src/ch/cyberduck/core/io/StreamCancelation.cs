// Stand-in for the ch.cyberduck core library (StreamCancelation: asked whether a transfer is to stop).
namespace ch.cyberduck.core.io
{
    public interface StreamCancelation
    {
        static readonly StreamCancelation noop = new Noop();

        bool isCanceled();

        private sealed class Noop : StreamCancelation
        {
            public bool isCanceled() => false;
        }
    }
}
