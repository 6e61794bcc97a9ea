// Stand-in for the ch.cyberduck core library: the addresses of a file through a CDN distribution and its CNAMEs.
namespace ch.cyberduck.core.cdn
{
    public class DistributionUrlProvider : UrlProvider
    {
        private readonly Distribution distribution;

        public DistributionUrlProvider(Distribution distribution)
        {
            this.distribution = distribution;
        }

        public DescriptiveUrlBag toUrl(Path file)
        {
            var key = file.getAbsolute().Substring(new DefaultPathContainerService().getContainer(file).getAbsolute().Length);
            var bag = new DescriptiveUrlBag();
            if (distribution.getUrl() != null)
            {
                bag.Add(new DescriptiveUrl(distribution.getUrl().toString().TrimEnd('/') + key, DescriptiveUrl.Type.http));
            }
            foreach (var cname in distribution.getCNAMEs())
            {
                bag.Add(new DescriptiveUrl($"https://{cname}{key}", DescriptiveUrl.Type.cname));
            }
            return bag;
        }
    }
}
