// Stand-in for the ch.cyberduck core library (the alert class is named by a preference and takes the controller).
using System;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core
{
    public static class AlertCallbackFactory
    {
        public static AlertCallback get(Controller controller) =>
            (AlertCallback)Activator.CreateInstance(Type.GetType(PreferencesFactory.get().getProperty("factory.alertcallback.class"), true), controller);
    }
}
