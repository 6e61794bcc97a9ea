// Stand-in for the ch.cyberduck core library (the freenet protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.freenet
{
    public class FreenetProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "freenet";

        public override string getName() => "freenet";
    }
}
