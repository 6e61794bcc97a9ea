// Stand-in for the ch.cyberduck core library (the update checker class is named by a preference and built for a controller).
using System;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core.updater
{
    public static class PeriodicUpdateCheckerFactory
    {
        public static PeriodicUpdateChecker get(Controller controller) =>
            (PeriodicUpdateChecker)Activator.CreateInstance(Type.GetType(PreferencesFactory.get().getProperty("factory.updater.class"), true), controller);
    }
}
