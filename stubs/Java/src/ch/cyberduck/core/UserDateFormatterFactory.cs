// Stand-in for the ch.cyberduck core library: the date formatter of the application.
using ch.cyberduck.core.date;

namespace ch.cyberduck.core
{
    public static class UserDateFormatterFactory
    {
        public static UserDateFormatter get() => new DefaultUserDateFormatter();
    }
}
