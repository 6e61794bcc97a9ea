// Stand-in for the ch.cyberduck core library.
namespace ch.cyberduck.core
{
    public static class ProviderHelpServiceFactory
    {
        public static ProviderHelpService get() => new DefaultProviderHelpService();
    }
}
