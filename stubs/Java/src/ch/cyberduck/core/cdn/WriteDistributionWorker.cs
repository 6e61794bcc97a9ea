// Stand-in for the ch.cyberduck core library: writes the distribution of the containers of the selected files.
using ch.cyberduck.core.worker;

namespace ch.cyberduck.core.cdn
{
    public class WriteDistributionWorker : FeatureWorker<DistributionConfiguration, java.lang.Boolean>
    {
        private readonly LoginCallback prompt;
        private readonly Distribution distribution;

        public WriteDistributionWorker(java.util.List files, LoginCallback prompt, Distribution distribution) : base(files)
        {
            this.prompt = prompt;
            this.distribution = distribution;
        }

        public override java.lang.Boolean execute(Session session)
        {
            var feature = Feature(session);
            var containers = new DefaultPathContainerService();
            Each(file => feature.write(containers.getContainer(file), distribution, prompt));
            return java.lang.Boolean.valueOf(true);
        }
    }
}
