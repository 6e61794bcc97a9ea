// Stand-in for the ch.cyberduck core library (the ownCloud protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.owncloud
{
    public class OwncloudProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "owncloud";

        public override string getName() => "ownCloud";
    }
}
