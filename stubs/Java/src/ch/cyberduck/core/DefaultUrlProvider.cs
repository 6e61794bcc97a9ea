// Stand-in for the ch.cyberduck core library: the URLs of a file on a bookmark (its own address and the web address set on it).
namespace ch.cyberduck.core
{
    public class DefaultUrlProvider : UrlProvider
    {
        private readonly Host host;

        public DefaultUrlProvider(Host host)
        {
            this.host = host;
        }

        public DescriptiveUrlBag toUrl(Path file)
        {
            var bag = new DescriptiveUrlBag { new DescriptiveUrl($"{host.getProtocol().getIdentifier()}://{host.getHostname()}{file.getAbsolute()}", DescriptiveUrl.Type.provider) };
            var web = host.getProperty("web.url");
            if (!string.IsNullOrEmpty(web))
            {
                bag.Add(new DescriptiveUrl(web.TrimEnd('/') + file.getAbsolute(), DescriptiveUrl.Type.http));
            }
            return bag;
        }
    }
}
