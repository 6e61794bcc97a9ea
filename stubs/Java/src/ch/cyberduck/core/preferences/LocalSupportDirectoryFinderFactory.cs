// Stand-in for the ch.cyberduck core library (LocalSupportDirectoryFinderFactory: the machine-local support folder, here the same as the roaming one).
namespace ch.cyberduck.core.preferences
{
    public static class LocalSupportDirectoryFinderFactory
    {
        public static SupportDirectoryFinder get() => SupportDirectoryFinderFactory.get();
    }
}
