// Stand-in for the ch.cyberduck core library (the finder class is named by the factory.applicationfinder.class preference).
using System;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core.local
{
    public static class ApplicationFinderFactory
    {
        public static ApplicationFinder get() =>
            (ApplicationFinder)Activator.CreateInstance(Type.GetType(PreferencesFactory.get().getProperty("factory.applicationfinder.class"), true));
    }
}
