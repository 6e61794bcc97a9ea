// Stand-in for the ch.cyberduck core library (the passphrase of an encrypted vault).
namespace ch.cyberduck.core.vault
{
    public class VaultCredentials : Credentials
    {
        public VaultCredentials()
        {
        }

        public VaultCredentials(string passphrase) : base(null, passphrase)
        {
        }
    }
}
