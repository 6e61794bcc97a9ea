// Stand-in for the ch.cyberduck core library: creates the password prompt class named by the factory.passwordcallback.class preference.
using System;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core
{
    public static class PasswordCallbackFactory
    {
        public static PasswordCallback get(Controller controller)
        {
            var type = Type.GetType(PreferencesFactory.get().getProperty("factory.passwordcallback.class") ?? string.Empty)
                       ?? throw new InvalidOperationException("No password prompt configured");
            return (PasswordCallback)(type.GetConstructor(new[] { typeof(Controller) }) != null
                ? Activator.CreateInstance(type, controller)
                : Activator.CreateInstance(type));
        }
    }
}
