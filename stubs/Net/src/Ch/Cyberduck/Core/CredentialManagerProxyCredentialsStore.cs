// Stand-in for the core library's Windows proxy credentials store, named by factory.proxycredentialsstore.class (no line asks it).
namespace Ch.Cyberduck.Core
{
    public class CredentialManagerProxyCredentialsStore
    {
    }
}
