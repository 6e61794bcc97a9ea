// Stand-in for the ch.cyberduck core library (the WebDAV (HTTPS) protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.dav
{
    public class DAVSSLProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "davs";

        public override string getName() => "WebDAV (HTTPS)";

        public override string[] getSchemes() => new[] { "davs", "https" };
    }
}
