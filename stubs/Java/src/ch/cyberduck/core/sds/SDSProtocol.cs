// Stand-in for the ch.cyberduck core library (the DRACOON protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.sds
{
    public class SDSProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "dracoon";

        public override string getName() => "DRACOON";

        public override Protocol.Type getType() => Protocol.Type.sds;

        public override Session createSession(Host host) => new SDSSession(host);
    }
}
