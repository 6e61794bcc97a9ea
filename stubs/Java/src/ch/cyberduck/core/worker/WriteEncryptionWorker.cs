// Stand-in for the ch.cyberduck core library: sets the encryption of the selected files (and into folders when the callback agrees).
namespace ch.cyberduck.core.worker
{
    public class WriteEncryptionWorker : FeatureWorker<Encryption, java.lang.Boolean>
    {
        private readonly Encryption.Algorithm algorithm;
        private readonly RecursiveCallback callback;
        private readonly ProgressListener listener;

        public WriteEncryptionWorker(java.util.List files, Encryption.Algorithm algorithm, RecursiveCallback callback, ProgressListener listener) : base(files)
        {
            this.algorithm = algorithm;
            this.callback = callback;
            this.listener = listener;
        }

        public override java.lang.Boolean execute(Session session)
        {
            var feature = Feature(session);
            Each(file => Recurse(session, file, callback, algorithm, f =>
            {
                listener.message($"Writing encryption of {f.getName()}");
                feature.setEncryption(f, algorithm);
            }));
            return java.lang.Boolean.valueOf(true);
        }
    }
}
