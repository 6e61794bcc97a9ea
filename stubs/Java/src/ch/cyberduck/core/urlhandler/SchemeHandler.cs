// Stand-in for the ch.cyberduck core library (SchemeHandler: makes a program the handler of URL schemes).
using ch.cyberduck.core.local;

namespace ch.cyberduck.core.urlhandler
{
    public interface SchemeHandler
    {
        void setDefaultHandler(Application application, java.util.List schemes);
    }
}
