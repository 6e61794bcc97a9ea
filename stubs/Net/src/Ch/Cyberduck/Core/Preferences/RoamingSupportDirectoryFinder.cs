// Stand-in for the core library's Windows preferences: the support folder in the user's roaming application data.
using System;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;

namespace Ch.Cyberduck.Core.Preferences
{
    public class RoamingSupportDirectoryFinder : SupportDirectoryFinder
    {
        public ch.cyberduck.core.Local find() => LocalFactory.get(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            PreferencesFactory.get().getProperty("application.datafolder.name"));
    }
}
