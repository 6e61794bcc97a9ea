// Stand-in for the ch.cyberduck core library (the FTP (File Transfer Protocol) protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.ftp
{
    public class FTPProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "ftp";

        public override string getName() => "FTP (File Transfer Protocol)";

        public override int getDefaultPort() => 21;

        public override Protocol.Type getType() => Protocol.Type.ftp;
    }
}
