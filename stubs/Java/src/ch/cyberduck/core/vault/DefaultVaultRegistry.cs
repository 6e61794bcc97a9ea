// Stand-in for the ch.cyberduck core library (DefaultVaultRegistry: the unlocked vaults of a session; none until one is added).
using System.Collections.Concurrent;

namespace ch.cyberduck.core.vault
{
    public class DefaultVaultRegistry : VaultRegistry
    {
        private readonly ConcurrentDictionary<string, Path> vaults = new ConcurrentDictionary<string, Path>();

        public void add(Path home) => vaults[home.getAbsolute()] = home;

        public bool contains(Path file) => contains(file, false);

        public bool contains(Path file, bool lookup)
        {
            for (var p = file; ; p = p.getParent())
            {
                if (vaults.ContainsKey(p.getAbsolute())) return true;
                if (p.isRoot()) return false;
            }
        }
    }
}
