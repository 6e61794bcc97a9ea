// Stand-in for the ch.cyberduck core library (orders bookmarks by the "bookmark.sort" preference).
using System;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core
{
    public static class BookmarkSortingComparators
    {
        public static java.util.Comparator getComparator() =>
            new KeyComparator(PreferencesFactory.get().getProperty("bookmark.sort"));

        private sealed class KeyComparator : java.util.Comparator
        {
            private readonly string property;

            public KeyComparator(string property)
            {
                this.property = property;
            }

            public int compare(object o1, object o2) =>
                string.Compare(key((Host)o1), key((Host)o2), StringComparison.CurrentCultureIgnoreCase);

            private string key(Host host)
            {
                switch (property)
                {
                    case "hostname":
                        return host.getHostname();
                    case "protocol":
                        return host.getProtocol().getIdentifier();
                    default:
                        return BookmarkNameProvider.toString(host);
                }
            }
        }
    }
}
