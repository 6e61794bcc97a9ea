// Stand-in for the remote storage: a protocol whose bookmarks name a local folder (the hostname) that plays the server.
namespace ch.cyberduck.core.folder
{
    public class LocalFolderProtocol : Protocol
    {
        public virtual string getIdentifier() => "folder";

        public virtual string getName() => "Local Folder";

        public virtual Protocol.Type getType() => Protocol.Type.file;

        public string getDefaultHostname() => string.Empty;

        // No port for a local folder or the local disk; the remote protocols that this stands in for go over HTTPS unless they say otherwise.
        public virtual int getDefaultPort() => getIdentifier() is "folder" or "local" ? 0 : 443;

        public string getDefaultPath() => "/";

        public bool isEnabled() => true;

        public bool isBundled() => true;

        public bool isHostnameConfigurable() => true;

        public bool isPortConfigurable() => false;

        public bool isPathConfigurable() => true;

        public bool isEncodingConfigurable() => false;

        public bool isAnonymousConfigurable() => true;

        public bool isUTCTimezone() => true;

        public virtual Session createSession(Host host) => new LocalFolderSession(host);

        public object getFeature(java.lang.Class type) => type.Type.IsInstanceOfType(this) ? this : null;

        public virtual string[] getSchemes() => new[] { getIdentifier() };

        public virtual string getOAuthRedirectUrl() => getIdentifier() + ":oauth";
    }
}
