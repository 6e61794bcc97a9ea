// Stand-in for the ch.cyberduck core library: the URL of a bookmark, with or without user name and path.
namespace ch.cyberduck.core
{
    public class HostUrlProvider
    {
        private readonly bool includeUsername;
        private readonly bool includePath;

        public HostUrlProvider(bool includeUsername, bool includePath)
        {
            this.includeUsername = includeUsername;
            this.includePath = includePath;
        }

        public string get(Host bookmark)
        {
            var protocol = bookmark.getProtocol();
            var user = includeUsername ? bookmark.getCredentials().getUsername() : null;
            var port = bookmark.getPort() != protocol.getDefaultPort() ? $":{bookmark.getPort()}" : string.Empty;
            var path = includePath && !string.IsNullOrEmpty(bookmark.getDefaultPath()) ? "/" + bookmark.getDefaultPath().TrimStart('/') : string.Empty;
            return $"{protocol.getIdentifier()}://{(string.IsNullOrEmpty(user) ? string.Empty : System.Uri.EscapeDataString(user) + "@")}{bookmark.getHostname()}{port}{path}";
        }
    }
}
