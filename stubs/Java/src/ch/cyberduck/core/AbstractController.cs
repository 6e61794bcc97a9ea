// Stand-in for the ch.cyberduck core library (a controller that runs work on its UI thread).
namespace ch.cyberduck.core
{
    public abstract class AbstractController : Controller
    {
        public abstract void invoke(MainAction runnable, bool wait);
    }
}
