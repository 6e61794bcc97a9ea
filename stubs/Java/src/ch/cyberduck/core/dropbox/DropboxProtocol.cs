// Stand-in for the ch.cyberduck core library (the Dropbox protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.dropbox
{
    public class DropboxProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "dropbox";

        public override string getName() => "Dropbox";
    }
}
