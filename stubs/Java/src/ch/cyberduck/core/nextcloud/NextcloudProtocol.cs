// Stand-in for the ch.cyberduck core library (the Nextcloud protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.nextcloud
{
    public class NextcloudProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "nextcloud";

        public override string getName() => "Nextcloud";
    }
}
