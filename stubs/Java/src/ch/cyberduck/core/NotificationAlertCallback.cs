// Stand-in for the ch.cyberduck core library (reports a failure as a notification instead of asking).
using ch.cyberduck.core.exception;
using ch.cyberduck.core.notification;

namespace ch.cyberduck.core
{
    public class NotificationAlertCallback : AlertCallback
    {
        public bool alert(Host host, BackgroundException failure, java.lang.StringBuilder log)
        {
            NotificationServiceFactory.get().notify("alert", host.getUuid(), failure.getMessage(), failure.getDetail());
            return false;
        }
    }
}
