// Stand-in for the ch.cyberduck core library (which login fields a protocol asks for).
namespace ch.cyberduck.core
{
    public class LoginOptions
    {
        private readonly bool anonymousOption;
        private readonly bool publickeyOption;
        private readonly string iconName;

        public LoginOptions() : this(null)
        {
        }

        /// <summary>
        /// Here user and password are always on and certificate always off; the library takes these
        /// from the protocol.
        /// </summary>
        public LoginOptions(Protocol protocol)
        {
            anonymousOption = protocol?.isAnonymousConfigurable() ?? false;
            publickeyOption = protocol != null && protocol.getType() == Protocol.Type.sftp;
            iconName = protocol?.getIdentifier();
        }

        public bool user() => true;

        public bool password() => true;

        public bool keychain() => true;

        public bool anonymous() => anonymousOption;

        public bool publickey() => publickeyOption;

        public bool certificate() => false;

        public string icon() => iconName;

        public string getUsernamePlaceholder() => string.Empty;

        public string getPasswordPlaceholder() => string.Empty;
    }
}
