// Stand-in for the ch.cyberduck core library (BookmarkNameProvider).
namespace ch.cyberduck.core
{
    public static class BookmarkNameProvider
    {
        public static string toString(Host bookmark)
        {
            if (!string.IsNullOrWhiteSpace(bookmark.getNickname()))
            {
                return bookmark.getNickname();
            }
            return string.IsNullOrEmpty(bookmark.getHostname())
                ? bookmark.getProtocol().getName()
                : bookmark.getHostname() + " – " + bookmark.getProtocol().getName();
        }
    }
}
