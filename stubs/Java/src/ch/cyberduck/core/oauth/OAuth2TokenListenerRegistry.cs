// Stand-in for the ch.cyberduck core library (hands an OAuth authorization code to the login waiting for it).
using System;
using System.Collections.Concurrent;

namespace ch.cyberduck.core.oauth
{
    public class OAuth2TokenListenerRegistry
    {
        private static readonly OAuth2TokenListenerRegistry global = new OAuth2TokenListenerRegistry();

        private readonly ConcurrentDictionary<string, Action<string>> listeners = new ConcurrentDictionary<string, Action<string>>();

        public static OAuth2TokenListenerRegistry get() => global;

        public void notify(string state, string code)
        {
            if (listeners.TryRemove(state ?? string.Empty, out var listener))
            {
                listener(code);
            }
        }
    }
}
