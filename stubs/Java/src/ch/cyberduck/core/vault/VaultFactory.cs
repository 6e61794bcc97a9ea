// Stand-in for the ch.cyberduck core library (VaultFactory: the vault class is named by a preference; else CryptoVault).
using System;
using ch.cyberduck.core.cryptomator;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core.vault
{
    public static class VaultFactory
    {
        public static Vault get(Path directory, string masterkey, string config, byte[] pepper)
        {
            var name = PreferencesFactory.get().getProperty("factory.vault.class");
            var type = (name == null ? null : Type.GetType(name)) ?? typeof(CryptoVault);
            return (Vault)Activator.CreateInstance(type, directory, masterkey, config, pepper);
        }
    }
}
