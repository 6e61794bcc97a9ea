// Stand-in for the ch.cyberduck core library: makes a bookmark from a URL scheme://user@host:port/path of a known protocol.
using System;
using System.Linq;
using ch.cyberduck.core.exception;

namespace ch.cyberduck.core
{
    public static class HostParser
    {
        public static Host parse(string url)
        {
            var separator = url.IndexOf("://", StringComparison.Ordinal);
            // This stub throws whenever "://" is absent or starts the string; the library's
            // HostParser instead falls back to the default protocol for input without a scheme,
            // such as a bare hostname.
            if (separator <= 0)
            {
                throw new HostParserException($"Invalid URL {url}", null);
            }
            var scheme = url.Substring(0, separator);
            // A protocol of that identifier first, then one that uses the scheme, then one of that type.
            var protocols = ProtocolFactory.get().find().Cast<Protocol>().ToList();
            var protocol = protocols.FirstOrDefault(p => string.Equals(p.getIdentifier(), scheme, StringComparison.OrdinalIgnoreCase))
                ?? protocols.FirstOrDefault(p => p.getSchemes().Contains(scheme, StringComparer.OrdinalIgnoreCase))
                ?? protocols.FirstOrDefault(p => string.Equals(p.getType().name(), scheme, StringComparison.OrdinalIgnoreCase));
            if (protocol == null)
            {
                throw new HostParserException($"Unknown protocol {scheme}", null);
            }
            var rest = url.Substring(separator + 3);
            var slash = rest.IndexOf('/');
            var authority = slash < 0 ? rest : rest.Substring(0, slash);
            var path = slash < 0 ? null : Uri.UnescapeDataString(rest.Substring(slash));
            string user = null;
            var at = authority.LastIndexOf('@');
            if (at >= 0)
            {
                user = Uri.UnescapeDataString(authority.Substring(0, at));
                authority = authority.Substring(at + 1);
            }
            var port = protocol.getDefaultPort();
            var colon = authority.LastIndexOf(':');
            if (colon >= 0 && !authority.EndsWith("]"))
            {
                if (!int.TryParse(authority.Substring(colon + 1), out port))
                {
                    throw new HostParserException($"Invalid port in {url}", protocol);
                }
                authority = authority.Substring(0, colon);
            }
            if (protocol.isHostnameConfigurable() && string.IsNullOrEmpty(authority))
            {
                throw new HostParserException($"Missing hostname in {url}", protocol);
            }
            var host = new Host(protocol, protocol.isHostnameConfigurable() ? authority : protocol.getDefaultHostname(), port);
            if (user != null)
            {
                host.getCredentials().setUsername(user);
            }
            host.setDefaultPath(path);
            return host;
        }
    }
}
