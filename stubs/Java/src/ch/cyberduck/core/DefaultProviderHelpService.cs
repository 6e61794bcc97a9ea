// Stand-in for the ch.cyberduck core library (help pages under the "website.help" preference).
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core
{
    public class DefaultProviderHelpService : ProviderHelpService
    {
        public string help() => PreferencesFactory.get().getProperty("website.help");

        public string help(Protocol protocol) => help() + "/" + protocol.getIdentifier();
    }
}
