// Stand-in for the ch.cyberduck core library: creates an upload link for a folder through the session's share feature.
using ch.cyberduck.core.features;

namespace ch.cyberduck.core.worker
{
    public class UploadShareWorker : Worker<DescriptiveUrl>
    {
        private readonly Path file;
        private readonly object options;
        private readonly PasswordCallback callback;

        public UploadShareWorker(Path file, object options, PasswordCallback callback)
        {
            this.file = file;
            this.options = options;
            this.callback = callback;
        }

        public override DescriptiveUrl execute(Session session) =>
            ((Share)session.getFeature(typeof(Share)) ?? throw new exception.UnsupportedException("Share")).toUploadUrl(file, options, callback);
    }
}
