// Stand-in for the ch.cyberduck core library (work to run on the UI thread).
namespace ch.cyberduck.core
{
    public abstract class MainAction
    {
        public abstract void run();

        public virtual bool isValid() => true;
    }
}
