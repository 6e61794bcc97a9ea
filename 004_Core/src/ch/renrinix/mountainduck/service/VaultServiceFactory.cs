/*
 * Creates the vault service named by the factory.vaultservice.class preference, as a new instance
 * on each call, through its parameterless constructor. An unset or unresolvable name throws
 * InvalidOperationException.
 */
using System;
using ch.cyberduck.core.preferences;

namespace ch.renrinix.mountainduck.service
{
    public static class VaultServiceFactory
    {
        public static VaultService get()
        {
            var name = PreferencesFactory.get().getProperty("factory.vaultservice.class");
            var type = name == null ? null : Type.GetType(name);
            if (type == null)
            {
                throw new InvalidOperationException($"No vault service {name}");
            }
            return (VaultService)Activator.CreateInstance(type);
        }
    }
}
