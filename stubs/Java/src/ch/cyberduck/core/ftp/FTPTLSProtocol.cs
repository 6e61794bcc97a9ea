// Stand-in for the ch.cyberduck core library (the FTP-SSL (Explicit AUTH TLS) protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.ftp
{
    public class FTPTLSProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "ftps";

        public override string getName() => "FTP-SSL (Explicit AUTH TLS)";

        public override int getDefaultPort() => 21;

        public override Protocol.Type getType() => Protocol.Type.ftp;
    }
}
