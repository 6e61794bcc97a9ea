// Stand-in for the ch.cyberduck core library (WebUrlProvider: the web address a bookmark's files can be opened at).
namespace ch.cyberduck.core
{
    public interface WebUrlProvider
    {
        DescriptiveUrl toUrl(Host host);
    }
}
