// Stand-in for the ch.cyberduck core library (hands directory listing progress on to a delegate).
namespace ch.cyberduck.core
{
    public class LimitedListProgressListener
    {
        protected readonly ProgressListener @delegate;

        public LimitedListProgressListener(ProgressListener @delegate)
        {
            this.@delegate = @delegate;
        }
    }
}
