// Stand-in for the ch.cyberduck core library: creates a download link for a file through the session's share feature.
using ch.cyberduck.core.features;

namespace ch.cyberduck.core.worker
{
    public class DownloadShareWorker : Worker<DescriptiveUrl>
    {
        private readonly Path file;
        private readonly object options;
        private readonly PasswordCallback callback;

        public DownloadShareWorker(Path file, object options, PasswordCallback callback)
        {
            this.file = file;
            this.options = options;
            this.callback = callback;
        }

        public override DescriptiveUrl execute(Session session) =>
            ((Share)session.getFeature(typeof(Share)) ?? throw new exception.UnsupportedException("Share")).toDownloadUrl(file, options, callback);
    }
}
