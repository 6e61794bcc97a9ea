// Visits each cached file an indexer passes, to keep the local cache within its quota.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.sync.quota
{
    public interface LocalCacheQuotaStrategy
    {
        static readonly LocalCacheQuotaStrategy NO_OP = new NoOp();

        void visit(Path file);

        private sealed class NoOp : LocalCacheQuotaStrategy
        {
            public void visit(Path file)
            {
            }
        }
    }
}
