// Stand-in for the ch.cyberduck core library: writes the lifecycle rules of the containers of the selected files.
using ch.cyberduck.core.features;
using ch.cyberduck.core.worker;

namespace ch.cyberduck.core.lifecycle
{
    public class WriteLifecycleWorker : FeatureWorker<Lifecycle, java.lang.Boolean>
    {
        private readonly LifecycleConfiguration configuration;

        public WriteLifecycleWorker(java.util.List files, LifecycleConfiguration configuration) : base(files)
        {
            this.configuration = configuration;
        }

        public override java.lang.Boolean execute(Session session)
        {
            var feature = Feature(session);
            var containers = new DefaultPathContainerService();
            Each(file => feature.setConfiguration(containers.getContainer(file), configuration));
            return java.lang.Boolean.valueOf(true);
        }
    }
}
