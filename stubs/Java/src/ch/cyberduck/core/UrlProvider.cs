// Stand-in for the ch.cyberduck core library: gives the URLs of a file.
namespace ch.cyberduck.core
{
    public interface UrlProvider
    {
        DescriptiveUrlBag toUrl(Path file);
    }
}
