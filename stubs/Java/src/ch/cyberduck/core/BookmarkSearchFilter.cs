// Stand-in for the ch.cyberduck core library (bookmarks whose nickname, server, user, comment or a label contain every search word).
using System;
using System.Linq;

namespace ch.cyberduck.core
{
    public class BookmarkSearchFilter : HostFilter
    {
        private readonly string[] terms;

        public BookmarkSearchFilter(string searchString)
        {
            terms = searchString.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        }

        public bool accept(Host host)
        {
            var fields = new[] { host.getNickname(), host.getHostname(), host.getCredentials()?.getUsername(), host.getComment() }
                .Concat(host.getLabels().Cast<object>().Select(l => l?.ToString()));
            return terms.All(t => fields.Any(f => f != null && f.Contains(t, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
