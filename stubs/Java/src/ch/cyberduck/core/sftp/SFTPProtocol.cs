// Stand-in for the ch.cyberduck core library (the SFTP (SSH File Transfer Protocol) protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.sftp
{
    public class SFTPProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "sftp";

        public override string getName() => "SFTP (SSH File Transfer Protocol)";

        public override int getDefaultPort() => 22;

        public override Protocol.Type getType() => Protocol.Type.sftp;
    }
}
