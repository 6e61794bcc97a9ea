// Stand-in for the ch.cyberduck core library (BackgroundActionRegistry: the background actions running).
namespace ch.cyberduck.core.threading
{
    public class BackgroundActionRegistry
    {
        private readonly java.util.ArrayList actions = new java.util.ArrayList();

        public void add(object action)
        {
            lock (actions) actions.add(action);
        }

        public void remove(object action)
        {
            lock (actions) actions.remove(action);
        }
    }
}
