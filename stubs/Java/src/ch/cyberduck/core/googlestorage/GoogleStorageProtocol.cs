// Stand-in for the ch.cyberduck core library (the Google Cloud Storage protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.googlestorage
{
    public class GoogleStorageProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "gs";

        public override string getName() => "Google Cloud Storage";

        public override Protocol.Type getType() => Protocol.Type.googlestorage;
    }
}
