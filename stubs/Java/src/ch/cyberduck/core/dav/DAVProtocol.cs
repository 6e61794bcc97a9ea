// Stand-in for the ch.cyberduck core library (the WebDAV (HTTP) protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.dav
{
    public class DAVProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "dav";

        public override string getName() => "WebDAV (HTTP)";

        public override int getDefaultPort() => 80;

        public override string[] getSchemes() => new[] { "dav", "http" };
    }
}
