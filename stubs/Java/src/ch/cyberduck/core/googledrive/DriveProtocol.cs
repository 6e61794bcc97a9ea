// Stand-in for the ch.cyberduck core library (the Google Drive protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.googledrive
{
    public class DriveProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "googledrive";

        public override string getName() => "Google Drive";

        public override Protocol.Type getType() => Protocol.Type.googledrive;
    }
}
