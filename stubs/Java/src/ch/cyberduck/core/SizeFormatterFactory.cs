// Stand-in for the ch.cyberduck core library: the size formatter of the application.
using ch.cyberduck.core.formatter;

namespace ch.cyberduck.core
{
    public static class SizeFormatterFactory
    {
        public static SizeFormatter get() => new DecimalSizeFormatter();
    }
}
