// Stand-in for the ch.cyberduck core library (the temporary file class is named by a preference).
using System;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core
{
    public static class TemporaryFileServiceFactory
    {
        private static TemporaryFileService instance;

        public static TemporaryFileService get()
        {
            var type = Type.GetType(PreferencesFactory.get().getProperty("factory.temporaryfiles.class") ?? string.Empty);
            return instance ??= type == null ? null : (TemporaryFileService)Activator.CreateInstance(type);
        }
    }
}
