// Stand-in for the ch.cyberduck core library (DefaultComparisonService: by modification date, then size).
namespace ch.cyberduck.core.synchronization
{
    public class DefaultComparisonService : ComparisonService
    {
        public Comparison compare(AbstractPath.Type type, PathAttributes local, PathAttributes remote)
        {
            if (local == null || remote == null || local.getModificationDate() < 0 || remote.getModificationDate() < 0) return Comparison.unknown;
            if (local.getModificationDate() == remote.getModificationDate())
            {
                return type == AbstractPath.Type.directory || local.getSize() == remote.getSize() ? Comparison.equal : Comparison.conflict;
            }
            return remote.getModificationDate() > local.getModificationDate() ? Comparison.remote : Comparison.local;
        }
    }
}
