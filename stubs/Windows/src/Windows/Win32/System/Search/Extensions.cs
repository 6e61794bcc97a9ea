// Stand-in for the Windows interop that CsWin32 generates (the friendly extension methods of the search COM interfaces); linked as source.
namespace Windows.Win32.System_Search_ISearchManager_Extensions
{
    internal static class ISearchManagerExtensions
    {
        internal static System.Search.ISearchCatalogManager GetCatalog(this System.Search.ISearchManager manager, string catalog)
        {
            manager.GetCatalog(catalog, out var result);
            return result;
        }
    }
}

namespace Windows.Win32.System_Search_ISearchCrawlScopeManager_Extensions
{
    internal static class ISearchCatalogManagerExtensions
    {
        internal static System.Search.ISearchCrawlScopeManager GetCrawlScopeManager(this System.Search.ISearchCatalogManager manager)
        {
            manager.GetCrawlScopeManager(out var result);
            return result;
        }
    }
}
