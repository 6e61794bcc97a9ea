// Stand-in for the ch.cyberduck core library (local symbolic links are not created).
namespace ch.cyberduck.core.local
{
    public class NullLocalSymlinkFeature
    {
    }
}
