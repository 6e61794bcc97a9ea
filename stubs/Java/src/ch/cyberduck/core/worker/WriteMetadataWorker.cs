// Stand-in for the ch.cyberduck core library: writes headers to the selected files (and into folders when the callback agrees).
namespace ch.cyberduck.core.worker
{
    public class WriteMetadataWorker : FeatureWorker<Headers, java.lang.Boolean>
    {
        private readonly java.util.Map metadata;
        private readonly RecursiveCallback callback;
        private readonly ProgressListener listener;

        public WriteMetadataWorker(java.util.List files, java.util.Map metadata, RecursiveCallback callback, ProgressListener listener) : base(files)
        {
            this.metadata = metadata;
            this.callback = callback;
            this.listener = listener;
        }

        public override java.lang.Boolean execute(Session session)
        {
            var feature = Feature(session);
            Each(file => Recurse(session, file, callback, metadata, f =>
            {
                listener.message($"Writing metadata of {f.getName()}");
                feature.setMetadata(f, metadata);
            }));
            return java.lang.Boolean.valueOf(true);
        }
    }
}
