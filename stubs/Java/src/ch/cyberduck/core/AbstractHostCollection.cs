// Stand-in for the ch.cyberduck core library (a collection of bookmarks).
using System.Linq;

namespace ch.cyberduck.core
{
    public abstract class AbstractHostCollection : Collection
    {
        public virtual void load()
        {
            collectionLoaded();
        }

        public virtual void save()
        {
        }

        public Host lookup(string uuid)
        {
            foreach (Host host in this)
            {
                if (host.getUuid() == uuid)
                {
                    return host;
                }
            }
            return null;
        }

        // The saved bookmark of the same protocol, server and port, and of the same user when the given one names a user.
        public java.util.Optional find(Host bookmark) => java.util.Optional.ofNullable(this.Cast<Host>().FirstOrDefault(host =>
            host.getProtocol().getIdentifier() == bookmark.getProtocol().getIdentifier()
            && string.Equals(host.getHostname(), bookmark.getHostname(), System.StringComparison.OrdinalIgnoreCase)
            && host.getPort() == bookmark.getPort()
            && (string.IsNullOrEmpty(bookmark.getCredentials().getUsername()) || host.getCredentials().getUsername() == bookmark.getCredentials().getUsername())));

        public java.util.Map groups(HostGroups groups, HostFilter filter, java.util.Comparator comparator)
        {
            var labels = new System.Collections.Generic.SortedDictionary<string, java.util.List>();
            var hosts = this.Cast<Host>().Where(filter.accept).ToList();
            hosts.Sort(comparator.compare);
            foreach (var host in hosts)
            {
                var names = host.getLabels().Cast<object>().Select(l => l.ToString()).ToList();
                if (names.Count == 0)
                {
                    names.Add(string.Empty);
                }
                foreach (var name in names)
                {
                    if (!labels.TryGetValue(name, out var list))
                    {
                        labels[name] = list = new java.util.ArrayList();
                    }
                    list.add(host);
                }
            }
            var map = new java.util.HashMap();
            foreach (var entry in labels)
            {
                map.put(entry.Key, entry.Value);
            }
            return map;
        }
    }
}
