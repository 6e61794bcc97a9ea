// Stand-in for the ch.cyberduck core library (reads bookmark files).
namespace ch.cyberduck.core
{
    public static class HostReaderFactory
    {
        private static readonly HostReader reader = new HostReader();

        public static HostReader get() => reader;
    }
}
