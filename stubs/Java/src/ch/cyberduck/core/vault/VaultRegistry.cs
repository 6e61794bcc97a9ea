// Stand-in for the ch.cyberduck core library (VaultRegistry: the unlocked encrypted vaults of a session).
namespace ch.cyberduck.core.vault
{
    public interface VaultRegistry
    {
        bool contains(Path file, bool lookup);

        bool contains(Path file);

        void add(Path home);
    }
}
