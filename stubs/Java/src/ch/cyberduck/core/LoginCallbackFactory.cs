// Stand-in for the ch.cyberduck core library (the login prompt class is named by a preference).
using System;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core
{
    public static class LoginCallbackFactory
    {
        public static LoginCallback get(Controller controller) =>
            (LoginCallback)Activator.CreateInstance(Type.GetType(PreferencesFactory.get().getProperty("factory.logincallback.class"), true));
    }
}
