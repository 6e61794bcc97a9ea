// Stand-in for the ch.cyberduck core library (Vault: an encrypted folder on the remote storage).
namespace ch.cyberduck.core.vault
{
    public interface Vault
    {
        Path getHome();

        Path create(Session session, string region, VaultCredentials credentials);

        Path load(Session session, Credentials credentials);
    }
}
