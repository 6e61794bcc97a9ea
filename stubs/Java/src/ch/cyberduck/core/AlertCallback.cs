// Stand-in for the ch.cyberduck core library (asks the user what to do after a failure).
using ch.cyberduck.core.exception;

namespace ch.cyberduck.core
{
    public interface AlertCallback
    {
        bool alert(Host host, BackgroundException failure, java.lang.StringBuilder log);
    }
}
