// Stand-in for the ch.cyberduck core library (the finder class is named by a preference; else the roaming application data folder).
using System;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core
{
    public static class SupportDirectoryFinderFactory
    {
        public static SupportDirectoryFinder get()
        {
            var name = PreferencesFactory.get().getProperty("factory.supportdirectoryfinder.class");
            var type = name == null ? null : Type.GetType(name);
            return type == null ? new ApplicationDataFinder() : (SupportDirectoryFinder)Activator.CreateInstance(type);
        }

        private sealed class ApplicationDataFinder : SupportDirectoryFinder
        {
            public Local find() => LocalFactory.get(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                PreferencesFactory.get().getProperty("application.datafolder.name") ?? "Application");
        }
    }
}
