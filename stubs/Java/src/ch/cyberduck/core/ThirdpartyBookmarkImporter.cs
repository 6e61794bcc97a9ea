// Stand-in for the ch.cyberduck core library (imports bookmarks of other applications; none of their files are known here).
namespace ch.cyberduck.core
{
    public static class ThirdpartyBookmarkImporter
    {
        public static void Import()
        {
        }
    }
}
