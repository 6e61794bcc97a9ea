// Stand-in for the ch.cyberduck core library (the iRODS protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.irods
{
    public class IRODSProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "irods";

        public override string getName() => "iRODS";

        public override int getDefaultPort() => 1247;
    }
}
