// Stand-in for the ch.cyberduck core library (the password store class is named by the factory.passwordstore.class preference).
using System;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core
{
    public static class PasswordStoreFactory
    {
        public static HostPasswordStore get() =>
            (HostPasswordStore)Activator.CreateInstance(Type.GetType(PreferencesFactory.get().getProperty("factory.passwordstore.class"), true));
    }
}
