// Stand-in for the ch.cyberduck core library (StreamProgress: told how many bytes a transfer moved).
namespace ch.cyberduck.core.io
{
    public interface StreamProgress
    {
        static readonly StreamProgress noop = new Noop();

        void progress(long bytes);

        private sealed class Noop : StreamProgress
        {
            public void progress(long bytes)
            {
            }
        }
    }
}
