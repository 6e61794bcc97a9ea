// Tells a listener when the indexer is paused or resumed.
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.indexer;

namespace ch.renrinix.mountainduck.sync.indexer
{
    public class ReschedulingDirectoryIndexer : ProxyDirectoryIndexer
    {
        /// <summary>
        /// Null until withListener is called; until then pause and resume notify nobody.
        /// </summary>
        private DirectoryIndexer.Listener listener;

        public ReschedulingDirectoryIndexer(DirectoryIndexer proxy) : base(proxy)
        {
        }

        /// <summary>
        /// Returns this so it can be chained right after construction.
        /// </summary>
        public DirectoryIndexer withListener(DirectoryIndexer.Listener listener)
        {
            this.listener = listener;
            return this;
        }

        public override java.util.concurrent.Future pause(DirectoryIndexer.Status status)
        {
            // The listener is told only after the wrapped pause has returned its Future, which may
            // still be pending.
            var future = base.pause(status);
            listener?.indexerStatusChanged(status);
            return future;
        }

        public override java.util.concurrent.Future resume(Filesystem.Resume cause)
        {
            var future = base.resume(cause);
            // Reports running whatever the resume cause. pause(Filesystem.Pause) is not overridden
            // and sends no notice.
            listener?.indexerStatusChanged(DirectoryIndexer.Status.running);
            return future;
        }
    }
}
