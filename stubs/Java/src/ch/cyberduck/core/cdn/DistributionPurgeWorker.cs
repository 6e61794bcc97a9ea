// Stand-in for the ch.cyberduck core library: invalidates the selected files in the CDN caches of the given methods.
using ch.cyberduck.core.cdn.features;
using ch.cyberduck.core.worker;

namespace ch.cyberduck.core.cdn
{
    public class DistributionPurgeWorker : FeatureWorker<DistributionConfiguration, java.lang.Boolean>
    {
        private readonly LoginCallback prompt;
        private readonly Distribution.Method[] methods;

        public DistributionPurgeWorker(java.util.List files, LoginCallback prompt, Distribution.Method[] methods) : base(files)
        {
            this.prompt = prompt;
            this.methods = methods;
        }

        public override java.lang.Boolean execute(Session session)
        {
            var feature = Feature(session);
            var container = new DefaultPathContainerService().getContainer((Path)files.get(0));
            foreach (var method in methods)
            {
                feature.Feature<Purge>(method)?.invalidate(container, method, files, prompt);
            }
            return java.lang.Boolean.valueOf(true);
        }
    }
}
