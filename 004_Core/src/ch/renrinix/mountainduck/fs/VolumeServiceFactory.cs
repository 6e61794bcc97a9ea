using System;
using ch.cyberduck.core.preferences;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// Creates the volume service named by the "factory.volumeservice.class" preference.
    /// </summary>
    public static class VolumeServiceFactory
    {
        public static VolumeService get() =>
            (VolumeService)Activator.CreateInstance(Type.GetType(PreferencesFactory.get().getProperty("factory.volumeservice.class"), true));
    }
}
