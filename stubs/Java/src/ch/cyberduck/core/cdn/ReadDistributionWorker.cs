// Stand-in for the ch.cyberduck core library: reads the distribution of the container of the selected files.
using ch.cyberduck.core.worker;

namespace ch.cyberduck.core.cdn
{
    public class ReadDistributionWorker : FeatureWorker<DistributionConfiguration, Distribution>
    {
        private readonly LoginCallback prompt;
        private readonly Distribution.Method method;

        public ReadDistributionWorker(java.util.List files, LoginCallback prompt, Distribution.Method method) : base(files)
        {
            this.prompt = prompt;
            this.method = method;
        }

        public override Distribution execute(Session session) =>
            Feature(session).read(new DefaultPathContainerService().getContainer((Path)files.get(0)), method, prompt);
    }
}
