// Stand-in for the ch.cyberduck core library (falls back to the key where the wrapped locale has no text).
using ch.cyberduck.core.i18n;

namespace ch.cyberduck.core
{
    public class DefaultsProxyLocale : Locale
    {
        private readonly Locale proxy;

        public DefaultsProxyLocale(Locale proxy)
        {
            this.proxy = proxy;
        }

        public string localize(string key, string table) => proxy?.localize(key, table) ?? key;
    }
}
