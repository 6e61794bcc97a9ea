// Stand-in for the ch.cyberduck core library (temporary files in one folder below the system temporary folder, removed on shutdown).
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core.local
{
    public class FlatTemporaryFileService : TemporaryFileService
    {
        private readonly Local folder = LocalFactory.get(System.IO.Path.GetTempPath(),
            PreferencesFactory.get().getProperty("application.name") ?? "Application");

        public void shutdown() => folder.delete();
    }
}
